// Stand-in for Unity's Resources: loads from the Resources/ folder next to the program. A file is a TextAsset, or a ScriptableObject when it is JSON naming its class; a prefab is a blank placeholder, or the prefab a JSON file describes ("prefab"); other art is a blank asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		/// <summary>The folder the files are read from: Resources/ in the program's folder.</summary>
		internal static string RootFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>The asset at path (relative to Resources/, without extension) as the type: the same object each time.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path.ToLowerInvariant();
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && cached)
			{
				return cached;
			}
			Object loaded = LoadUncached(path, type);
			if (!(loaded is null))
			{
				s_cache[key] = loaded;
			}
			return loaded;
		}

		static Object LoadUncached(string path, Type type)
		{
			string name = LastPart(path);
			string file = FindFile(path);
			if (type == typeof(TextAsset))
			{
				return file == null ? null : TextAsset.FromFile(file, name);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				ScriptableObject so = file == null ? null : ScriptableObjectFromFile(file, name);
				return so != null && type.IsInstanceOfType(so) ? so : null;
			}
			if (type == typeof(Object))
			{
				if (file != null)
				{
					return (Object)ScriptableObjectFromFile(file, name) ?? (Object)PrefabFromFile(file, name) ?? TextAsset.FromFile(file, name);
				}
				return Load(path, typeof(GameObject));
			}
			if (type == typeof(GameObject))
			{
				return (file == null ? null : PrefabFromFile(file, name)) ?? EngineSerialization.MakePrefabPlaceholder(name);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = (GameObject)Load(path, typeof(GameObject));
				return prefab.GetComponent(type);
			}
			return EngineSerialization.BlankAsset(type, name);
		}

		static string LastPart(string path)
		{
			string p = path.TrimEnd('/');
			int slash = p.LastIndexOf('/');
			return slash < 0 ? p : p.Substring(slash + 1);
		}

		/// <summary>The folder at a path under Resources/, names matched ignoring case; null when there is none.</summary>
		static string FindDirectory(string path)
		{
			string dir = RootFolder;
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string part in path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				dir = next;
			}
			return dir;
		}

		/// <summary>The file for a resource path: any extension, names matched ignoring case; null when there is none.</summary>
		static string FindFile(string path)
		{
			int slash = path.LastIndexOf('/');
			string dir = FindDirectory(slash < 0 ? string.Empty : path.Substring(0, slash));
			if (dir == null)
			{
				return null;
			}
			string name = slash < 0 ? path : path.Substring(slash + 1);
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				string fileName = Path.GetFileName(f);
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(fileName, name, StringComparison.OrdinalIgnoreCase))
				{
					return f;
				}
			}
			return null;
		}

		/// <summary>A prefab from a JSON file of the form {"prefab": {"components": {...}, "children": [...]}} (described as an asset bundle's are); null for any other file.</summary>
		static GameObject PrefabFromFile(string file, string name)
		{
			if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(file)))
				{
					JsonElement prefab;
					if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("prefab", out prefab))
					{
						return null;
					}
					return EngineSerialization.MakeDescribedPrefab(name, prefab);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>A ScriptableObject from a JSON file of the form {"class": "Name", "fields": {...}}; null for any other file.</summary>
		static ScriptableObject ScriptableObjectFromFile(string file, string name)
		{
			if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				{
					JsonElement root = doc.RootElement;
					JsonElement cls;
					if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("class", out cls) || cls.ValueKind != JsonValueKind.String)
					{
						return null;
					}
					Type type = EngineWorld.FindTypeByName(cls.GetString());
					if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
					{
						Debug.LogError("Resources: " + file + " names no ScriptableObject class: " + cls.GetString());
						return null;
					}
					ScriptableObject so = ScriptableObject.CreateRaw(type);
					so.name = name;
					JsonElement fields;
					if (root.TryGetProperty("fields", out fields) && fields.ValueKind == JsonValueKind.Object)
					{
						EngineJson.SetFields(so, fields);
					}
					// what the file leaves out is empty, as Unity's deserializer leaves it
					EngineSerialization.FillPlainObject(so, 0);
					so.Wake();
					return so;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}
}

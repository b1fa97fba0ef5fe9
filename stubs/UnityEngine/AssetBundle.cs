// Stand-in for Unity's AssetBundle: a bundle file opens as a bundle whose assets are blank placeholders of the asked type, but for the prefabs its file describes (JSON: asset name -> {"tag": ..., "components": {type name: {field: value}}, "children": [{"name": ..., "tag": ..., "components": ..., "children": ...}]}).
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		/// <summary>The prefabs the file describes, by asset name; null for a blank bundle.</summary>
		JsonElement? m_prefabs;

		/// <summary>The bundle in the file; null when there is no such file, as in Unity.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			bundle.name = Path.GetFileNameWithoutExtension(path);
			byte[] bytes = File.ReadAllBytes(path);
			if (bytes.Length > 0)
			{
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(bytes))
					{
						bundle.m_prefabs = doc.RootElement.Clone();
					}
				}
				catch (JsonException)
				{
					Debug.LogWarning("AssetBundle: " + path + " describes no prefabs");
				}
			}
			return bundle;
		}

		/// <summary>The named asset as the type: the prefab the file describes or a prefab placeholder for a GameObject, else a blank asset.</summary>
		public Object Load(string name, Type type)
		{
			if (type == typeof(GameObject))
			{
				JsonElement prefab;
				if (m_prefabs.HasValue && m_prefabs.Value.ValueKind == JsonValueKind.Object && m_prefabs.Value.TryGetProperty(name, out prefab))
				{
					return EngineSerialization.MakeDescribedPrefab(name, prefab);
				}
				return EngineSerialization.MakePrefabPlaceholder(name);
			}
			return EngineSerialization.BlankAsset(type, name);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}

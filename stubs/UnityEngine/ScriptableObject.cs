// Stand-in for Unity's ScriptableObject: a data asset (Awake and OnEnable run as in Unity), read by Resources from a small JSON file naming its class and field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unity's ScriptableObject also has public CreateInstance methods; this stub has none, and
	/// instances are made through the internal CreateRaw, whose error message still names
	/// CreateInstance.
	/// </summary>
	public class ScriptableObject : Object
	{
		/// <summary>The instance before its Awake/OnEnable (so that loaded field values are in place first).</summary>
		internal static ScriptableObject CreateRaw(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("ScriptableObject.CreateInstance: no ScriptableObject class " + (type == null ? "null" : type.Name));
				return null;
			}
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = string.Empty;
			return so;
		}

		internal void Wake()
		{
			CallOwn("Awake");
			CallOwn("OnEnable");
		}

		void CallOwn(string message)
		{
			MethodInfo m = EngineWorld.FindMessage(GetType(), message, false, null);
			if (m != null)
			{
				EngineWorld.InvokeRaw(this, m, null);
			}
		}
	}

	/// <summary>Field values from JSON: strings, numbers, booleans, enums (name or number), arrays, lists, nested objects,
	/// and assets given as a Resources path (a text asset also in place, as a JSON object that is its text).</summary>
	internal static class EngineJson
	{
		const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void SetFields(object target, JsonElement fields)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				FieldInfo f = FindField(target.GetType(), p.Name);
				if (f == null)
				{
					Debug.LogWarning(target.GetType().Name + " has no field " + p.Name);
					continue;
				}
				f.SetValue(target, Convert(p.Value, f.FieldType));
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, DeclaredInstance);
				if (f != null)
				{
					return f;
				}
			}
			return null;
		}

		internal static object Convert(JsonElement e, Type t)
		{
			if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if (t == typeof(string))
			{
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			}
			if (t.IsEnum)
			{
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
			}
			if (t == typeof(bool))
			{
				return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.String && bool.Parse(e.GetString()));
			}
			if (t.IsPrimitive || t == typeof(decimal))
			{
				object number = e.ValueKind == JsonValueKind.String ? (object)e.GetString() : e.GetDouble();
				return System.Convert.ChangeType(number, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (t == typeof(byte[]) && e.ValueKind == JsonValueKind.String)
			{
				return System.Convert.FromBase64String(e.GetString());
			}
			if (t == typeof(TextAsset) && e.ValueKind == JsonValueKind.Object)
			{
				return TextAsset.FromText(e.GetRawText());
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), t) : null;
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				List<object> items = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					items.Add(Convert(item, et));
				}
				Array array = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(items[i], i);
				}
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(Convert(item, et));
				}
				return list;
			}
			if (e.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(t, true);
				SetFields(o, e);
				return o;
			}
			return JsonSerializer.Deserialize(e.GetRawText(), t);
		}
	}

	/// <summary>A file under Resources/: its text (UTF-8) and bytes.</summary>
	public class TextAsset : Object
	{
		byte[] m_bytes;
		string m_text;

		public TextAsset()
		{
			m_bytes = new byte[0];
			m_text = string.Empty;
		}

		internal static TextAsset FromFile(string file, string name)
		{
			TextAsset asset = new TextAsset();
			asset.m_bytes = System.IO.File.ReadAllBytes(file);
			asset.m_text = null;
			asset.name = name;
			return asset;
		}

		internal static TextAsset FromText(string text)
		{
			TextAsset asset = new TextAsset();
			asset.m_bytes = System.Text.Encoding.UTF8.GetBytes(text);
			asset.m_text = text;
			return asset;
		}

		public string text
		{
			get
			{
				if (m_text == null)
				{
					// decoding drops a byte order mark
					m_text = new System.IO.StreamReader(new System.IO.MemoryStream(m_bytes), System.Text.Encoding.UTF8, true).ReadToEnd();
				}
				return m_text;
			}
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}

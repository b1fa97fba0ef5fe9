// Stand-in for the msgpack library's ObjectPacker: packs objects to MessagePack maps of their fields and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace MsgPack
{
	/// <summary>
	/// An object packs as a map of its instance fields, public or not, its base classes' fields
	/// included, keyed by field name (an auto-property's backing field by the property name,
	/// a field marked MsgPackFieldName by that name). Fields marked NonSerialized and delegates
	/// are left out. Arrays and lists pack as arrays, dictionaries as maps, enums as their
	/// numbers, strings and byte arrays as UTF-8 raw bytes, DateTime as its round-trip ("o")
	/// string.
	/// Unpacking is lenient: map keys the class lacks are skipped, numbers convert to the
	/// field's numeric type or to a string, nil leaves a value type at its default.
	/// </summary>
	public class ObjectPacker
	{
		const int MaxDepth = 64;

		const BindingFlags FieldFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, KeyValuePair<string, FieldInfo>[]> s_fieldCache = new Dictionary<Type, KeyValuePair<string, FieldInfo>[]>();
		static readonly Dictionary<Type, Dictionary<string, FieldInfo>> s_fieldMapCache = new Dictionary<Type, Dictionary<string, FieldInfo>>();

		/// <summary>
		/// src passes true everywhere and shows nothing of what false would change, so the flag
		/// does not alter packing.
		/// </summary>
		public ObjectPacker(bool flag)
		{
		}

		public byte[] Pack(object o)
		{
			using (var stream = new MemoryStream())
			{
				PackValue(new MsgPackWriter(stream), o, 0);
				return stream.ToArray();
			}
		}

		public T Unpack<T>(byte[] buf)
		{
			return (T)Unpack(typeof(T), buf, 0, buf.Length);
		}

		public T Unpack<T>(byte[] buf, int offset, int size)
		{
			return (T)Unpack(typeof(T), buf, offset, size);
		}

		public object Unpack(Type type, byte[] buf)
		{
			return Unpack(type, buf, 0, buf.Length);
		}

		public object Unpack(Type type, byte[] buf, int offset, int size)
		{
			using (var stream = new MemoryStream(buf, offset, size, false))
			{
				var value = new MsgPackReader(stream).ReadValue();
				return ConvertTo(value, type, type.Name);
			}
		}

		#region Packing
		private void PackValue(MsgPackWriter writer, object o, int depth)
		{
			if (depth > MaxDepth)
			{
				throw new InvalidOperationException("ObjectPacker: objects nest deeper than " + MaxDepth + " (a reference cycle?)");
			}
			if (o == null)
			{
				writer.WriteNil();
				return;
			}
			var type = o.GetType();
			if (type.IsEnum)
			{
				if (Enum.GetUnderlyingType(type) == typeof(ulong))
				{
					writer.Write(Convert.ToUInt64(o));
				}
				else
				{
					writer.Write(Convert.ToInt64(o));
				}
				return;
			}
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Boolean:
				writer.Write((bool)o);
				return;
			case TypeCode.Char:
				writer.Write((long)(char)o);
				return;
			case TypeCode.SByte:
			case TypeCode.Int16:
			case TypeCode.Int32:
			case TypeCode.Int64:
				writer.Write(Convert.ToInt64(o));
				return;
			case TypeCode.Byte:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
			case TypeCode.UInt64:
				writer.Write(Convert.ToUInt64(o));
				return;
			case TypeCode.Single:
				writer.Write((float)o);
				return;
			case TypeCode.Double:
				writer.Write((double)o);
				return;
			case TypeCode.Decimal:
				writer.Write((double)(decimal)o);
				return;
			case TypeCode.String:
				writer.WriteRaw(Encoding.UTF8.GetBytes((string)o));
				return;
			case TypeCode.DateTime:
				writer.WriteRaw(Encoding.UTF8.GetBytes(((DateTime)o).ToString("o", CultureInfo.InvariantCulture)));
				return;
			}
			var bytes = o as byte[];
			if (bytes != null)
			{
				writer.WriteRaw(bytes);
				return;
			}
			var dictionary = o as IDictionary;
			if (dictionary != null)
			{
				writer.WriteMapHeader(dictionary.Count);
				foreach (DictionaryEntry entry in dictionary)
				{
					PackValue(writer, entry.Key, depth + 1);
					PackValue(writer, entry.Value, depth + 1);
				}
				return;
			}
			var enumerable = o as IEnumerable;
			if (enumerable != null)
			{
				var items = new List<object>();
				foreach (var item in enumerable)
				{
					items.Add(item);
				}
				writer.WriteArrayHeader(items.Count);
				foreach (var item in items)
				{
					PackValue(writer, item, depth + 1);
				}
				return;
			}
			var fields = FieldsOf(type);
			writer.WriteMapHeader(fields.Length);
			foreach (var field in fields)
			{
				writer.WriteRaw(Encoding.UTF8.GetBytes(field.Key));
				PackValue(writer, field.Value.GetValue(o), depth + 1);
			}
		}
		#endregion

		#region Unpacking
		private object ConvertTo(object value, Type type, string path)
		{
			if (value == null)
			{
				// nil leaves a value type at its default.
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			}
			type = Nullable.GetUnderlyingType(type) ?? type;

			if (type == typeof(object))
			{
				return ToPlainObject(value);
			}
			if (type == typeof(string))
			{
				return ToText(value, path);
			}
			if (type == typeof(byte[]) && value is byte[])
			{
				return value;
			}
			if (type.IsEnum)
			{
				if (value is byte[])
				{
					return Enum.Parse(type, Encoding.UTF8.GetString((byte[])value), true);
				}
				return Enum.ToObject(type, ConvertTo(value, Enum.GetUnderlyingType(type), path));
			}
			if (type == typeof(DateTime))
			{
				return DateTime.Parse(ToText(value, path), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			if (type == typeof(bool))
			{
				if (value is bool)
				{
					return value;
				}
				if (value is byte[])
				{
					var text = Encoding.UTF8.GetString((byte[])value);
					return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
				}
				return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				if (value is byte[])
				{
					return Convert.ChangeType(Encoding.UTF8.GetString((byte[])value), type, CultureInfo.InvariantCulture);
				}
				if (value is long || value is ulong || value is double || value is bool)
				{
					return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				}
				throw Mismatch(value, type, path);
			}

			var array = value as object[];
			if (array != null)
			{
				if (type.IsArray)
				{
					var elementType = type.GetElementType();
					var result = Array.CreateInstance(elementType, array.Length);
					for (var i = 0; i < array.Length; i++)
					{
						result.SetValue(ConvertTo(array[i], elementType, path + "[" + i + "]"), i);
					}
					return result;
				}
				var listElementType = ListElementType(type);
				if (listElementType != null)
				{
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(listElementType));
					for (var i = 0; i < array.Length; i++)
					{
						list.Add(ConvertTo(array[i], listElementType, path + "[" + i + "]"));
					}
					return list;
				}
				throw Mismatch(value, type, path);
			}

			var map = value as MsgPackMap;
			if (map != null)
			{
				var dictionaryTypes = DictionaryTypes(type);
				if (dictionaryTypes != null)
				{
					var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(dictionaryTypes));
					foreach (var pair in map)
					{
						var key = ConvertTo(pair.Key, dictionaryTypes[0], path);
						dictionary[key] = ConvertTo(pair.Value, dictionaryTypes[1], path + "[" + key + "]");
					}
					return dictionary;
				}
				return ToObject(map, type, path);
			}
			throw Mismatch(value, type, path);
		}

		private object ToObject(MsgPackMap map, Type type, string path)
		{
			if (type.IsInterface || type.IsAbstract)
			{
				throw new InvalidOperationException(string.Format("ObjectPacker: can't make an instance of {0} at {1}", type, path));
			}
			// A parameterless constructor runs when there is one, so field initialisers apply to
			// fields the map lacks; otherwise the object starts blank, as serializers make it.
			var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			var o = constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
			var fields = FieldMapOf(type);
			foreach (var pair in map)
			{
				var name = pair.Key is byte[] ? Encoding.UTF8.GetString((byte[])pair.Key) : Convert.ToString(pair.Key, CultureInfo.InvariantCulture);
				FieldInfo field;
				if (!fields.TryGetValue(name, out field))
				{
					continue;
				}
				field.SetValue(o, ConvertTo(pair.Value, field.FieldType, path + "." + name));
			}
			return o;
		}

		private static string ToText(object value, string path)
		{
			var bytes = value as byte[];
			if (bytes != null)
			{
				return Encoding.UTF8.GetString(bytes);
			}
			if (value is double)
			{
				return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			}
			if (value is long || value is ulong)
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			if (value is bool)
			{
				return (bool)value ? "true" : "false";
			}
			throw Mismatch(value, typeof(string), path);
		}

		/// <summary>
		/// A value for an object-typed field: raw as a string, an array as List&lt;object&gt;, a map
		/// as Dictionary&lt;string, object&gt;, numbers as long / ulong / double.
		/// </summary>
		private static object ToPlainObject(object value)
		{
			var bytes = value as byte[];
			if (bytes != null)
			{
				return Encoding.UTF8.GetString(bytes);
			}
			var array = value as object[];
			if (array != null)
			{
				var list = new List<object>(array.Length);
				foreach (var item in array)
				{
					list.Add(ToPlainObject(item));
				}
				return list;
			}
			var map = value as MsgPackMap;
			if (map != null)
			{
				var dictionary = new Dictionary<string, object>();
				foreach (var pair in map)
				{
					var key = ToPlainObject(pair.Key);
					dictionary[Convert.ToString(key, CultureInfo.InvariantCulture)] = ToPlainObject(pair.Value);
				}
				return dictionary;
			}
			return value;
		}

		private static Exception Mismatch(object value, Type type, string path)
		{
			var kind = value is object[] ? "an array" : value is MsgPackMap ? "a map" : value is byte[] ? "a raw value" : value.GetType().Name;
			return new InvalidOperationException(string.Format("ObjectPacker: can't unpack {0} into {1} at {2}", kind, type, path));
		}

		private static Type ListElementType(Type type)
		{
			if (!type.IsGenericType)
			{
				return null;
			}
			var definition = type.GetGenericTypeDefinition();
			if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>)
				|| definition == typeof(IEnumerable<>) || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>))
			{
				return type.GetGenericArguments()[0];
			}
			return null;
		}

		private static Type[] DictionaryTypes(Type type)
		{
			if (!type.IsGenericType)
			{
				return null;
			}
			var definition = type.GetGenericTypeDefinition();
			if (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>) || definition == typeof(IReadOnlyDictionary<,>))
			{
				return type.GetGenericArguments();
			}
			return null;
		}
		#endregion

		#region Fields
		/// <summary>
		/// The packed fields of a type, base class fields first; a derived field hides a base
		/// field of the same key.
		/// </summary>
		private static KeyValuePair<string, FieldInfo>[] FieldsOf(Type type)
		{
			lock (s_fieldCache)
			{
				KeyValuePair<string, FieldInfo>[] cached;
				if (s_fieldCache.TryGetValue(type, out cached))
				{
					return cached;
				}
				var chain = new List<Type>();
				for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				{
					chain.Insert(0, t);
				}
				var keys = new List<string>();
				var byKey = new Dictionary<string, FieldInfo>();
				foreach (var t in chain)
				{
					foreach (var field in t.GetFields(FieldFlags))
					{
						if (field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
						{
							continue;
						}
						var key = KeyOf(field);
						if (!byKey.ContainsKey(key))
						{
							keys.Add(key);
						}
						byKey[key] = field;
					}
				}
				var fields = new KeyValuePair<string, FieldInfo>[keys.Count];
				for (var i = 0; i < keys.Count; i++)
				{
					fields[i] = new KeyValuePair<string, FieldInfo>(keys[i], byKey[keys[i]]);
				}
				s_fieldCache[type] = fields;
				return fields;
			}
		}

		private static Dictionary<string, FieldInfo> FieldMapOf(Type type)
		{
			var fields = FieldsOf(type);
			lock (s_fieldMapCache)
			{
				Dictionary<string, FieldInfo> map;
				if (!s_fieldMapCache.TryGetValue(type, out map))
				{
					map = new Dictionary<string, FieldInfo>();
					foreach (var field in fields)
					{
						map[field.Key] = field.Value;
					}
					s_fieldMapCache[type] = map;
				}
				return map;
			}
		}

		private static string KeyOf(FieldInfo field)
		{
			var attribute = field.GetCustomAttribute<MsgPackFieldNameAttribute>();
			if (attribute != null && !string.IsNullOrEmpty(attribute.FieldName))
			{
				return attribute.FieldName;
			}
			var name = field.Name;
			// An auto-property's backing field, "<Name>k__BackingField", goes by the property name.
			if (name.StartsWith("<"))
			{
				var end = name.IndexOf('>');
				if (end > 1)
				{
					return name.Substring(1, end - 1);
				}
			}
			return name;
		}
		#endregion
	}
}

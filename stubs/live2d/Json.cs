// Stand-in for the Live2D Cubism 2 SDK's Json / Value: a parsed JSON document and its values.
using System.Collections.Generic;
using System.Globalization;

namespace live2d
{
	public class Json
	{
		public static Value parseFromString(string json)
		{
			return new Value(global::MiniJSON.Json.Deserialize(json));
		}
	}

	/// <summary>
	/// One JSON value: an object, array, string, number, true/false or null.
	/// </summary>
	public class Value
	{
		private object m_value;

		public Value(object value)
		{
			m_value = value;
		}

		/// <summary>
		/// The member of an object by key; null when this is no object or lacks the key.
		/// </summary>
		public Value get(string key)
		{
			var map = m_value as Dictionary<string, object>;
			object member;
			if (map == null || !map.TryGetValue(key, out member))
			{
				return null;
			}
			return new Value(member);
		}

		/// <summary>
		/// The items of an array; defaultV when this is no array.
		/// </summary>
		public List<Value> getVector(List<Value> defaultV)
		{
			var list = m_value as List<object>;
			if (list == null)
			{
				return defaultV;
			}
			return list.ConvertAll(item => new Value(item));
		}

		/// <summary>
		/// A number as int (a string holding a number is read); 0 for anything else.
		/// </summary>
		public int toInt()
		{
			if (m_value is long || m_value is double)
			{
				return System.Convert.ToInt32(m_value, CultureInfo.InvariantCulture);
			}
			double number;
			var text = m_value as string;
			if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return (int)number;
			}
			return 0;
		}

		/// <summary>
		/// A string as it is; any other value as JSON text.
		/// </summary>
		public string toString()
		{
			var text = m_value as string;
			return text ?? global::MiniJSON.Json.Serialize(m_value);
		}

		public override string ToString()
		{
			return toString();
		}
	}
}

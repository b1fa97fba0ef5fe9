// Stand-in for the msgpack library's MsgPackReader: reads MessagePack values of the TypePrefixes formats.
using System;
using System.Collections.Generic;
using System.IO;

namespace MsgPack
{
	/// <summary>
	/// Reads one MessagePack value into plain objects: null, bool, long (ulong above long's
	/// range), double, byte[] for raw, object[] for an array and MsgPackMap for a map.
	/// </summary>
	internal class MsgPackReader
	{
		private Stream m_stream;

		public MsgPackReader(Stream stream)
		{
			m_stream = stream;
		}

		public object ReadValue()
		{
			var prefix = ReadByte();
			if (prefix <= 0x7f)
			{
				return (long)prefix;
			}
			if (prefix >= (byte)TypePrefixes.NegativeFixNum)
			{
				return (long)(sbyte)prefix;
			}
			if (prefix >= (byte)TypePrefixes.FixRaw && prefix <= 0xbf)
			{
				return ReadBytes(prefix & 0x1f);
			}
			if (prefix >= (byte)TypePrefixes.FixArray && prefix <= 0x9f)
			{
				return ReadArray(prefix & 0x0f);
			}
			if (prefix >= (byte)TypePrefixes.FixMap && prefix <= 0x8f)
			{
				return ReadMap(prefix & 0x0f);
			}
			switch ((TypePrefixes)prefix)
			{
			case TypePrefixes.Nil:
				return null;
			case TypePrefixes.False:
				return false;
			case TypePrefixes.True:
				return true;
			case TypePrefixes.Float:
				return (double)BitConverter.Int32BitsToSingle((int)ReadBigEndian(4));
			case TypePrefixes.Double:
				return BitConverter.Int64BitsToDouble((long)ReadBigEndian(8));
			case TypePrefixes.UInt8:
				return (long)ReadBigEndian(1);
			case TypePrefixes.UInt16:
				return (long)ReadBigEndian(2);
			case TypePrefixes.UInt32:
				return (long)ReadBigEndian(4);
			case TypePrefixes.UInt64:
				var u = ReadBigEndian(8);
				return u <= long.MaxValue ? (object)(long)u : (object)u;
			case TypePrefixes.Int8:
				return (long)(sbyte)ReadBigEndian(1);
			case TypePrefixes.Int16:
				return (long)(short)ReadBigEndian(2);
			case TypePrefixes.Int32:
				return (long)(int)ReadBigEndian(4);
			case TypePrefixes.Int64:
				return (long)ReadBigEndian(8);
			case TypePrefixes.Raw16:
				return ReadBytes((int)ReadBigEndian(2));
			case TypePrefixes.Raw32:
				return ReadBytes(checked((int)ReadBigEndian(4)));
			case TypePrefixes.Array16:
				return ReadArray((int)ReadBigEndian(2));
			case TypePrefixes.Array32:
				return ReadArray(checked((int)ReadBigEndian(4)));
			case TypePrefixes.Map16:
				return ReadMap((int)ReadBigEndian(2));
			case TypePrefixes.Map32:
				return ReadMap(checked((int)ReadBigEndian(4)));
			default:
				throw new FormatException(string.Format("Unknown MessagePack type prefix 0x{0:x2} at offset {1}", prefix, m_stream.Position - 1));
			}
		}

		private object[] ReadArray(int count)
		{
			var items = new object[count];
			for (var i = 0; i < count; i++)
			{
				items[i] = ReadValue();
			}
			return items;
		}

		private MsgPackMap ReadMap(int count)
		{
			var map = new MsgPackMap(count);
			for (var i = 0; i < count; i++)
			{
				var key = ReadValue();
				var value = ReadValue();
				map.Add(new KeyValuePair<object, object>(key, value));
			}
			return map;
		}

		private byte ReadByte()
		{
			var b = m_stream.ReadByte();
			if (b < 0)
			{
				throw new EndOfStreamException("MessagePack data ends in the middle of a value");
			}
			return (byte)b;
		}

		private byte[] ReadBytes(int count)
		{
			var bytes = new byte[count];
			var read = 0;
			while (read < count)
			{
				var n = m_stream.Read(bytes, read, count - read);
				if (n <= 0)
				{
					throw new EndOfStreamException("MessagePack data ends in the middle of a raw value");
				}
				read += n;
			}
			return bytes;
		}

		private ulong ReadBigEndian(int byteCount)
		{
			ulong value = 0;
			for (var i = 0; i < byteCount; i++)
			{
				value = (value << 8) | ReadByte();
			}
			return value;
		}
	}

	/// <summary>
	/// A map as read, its pairs in the order they came.
	/// </summary>
	internal class MsgPackMap : List<KeyValuePair<object, object>>
	{
		public MsgPackMap(int capacity) : base(capacity)
		{
		}
	}
}

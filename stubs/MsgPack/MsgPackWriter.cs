// Stand-in for the msgpack library's MsgPackWriter: writes MessagePack values with the TypePrefixes formats.
using System.IO;

namespace MsgPack
{
	/// <summary>
	/// Writes MessagePack to a stream, big-endian, each value in its shortest format. Strings and
	/// byte arrays are raw bytes (FixRaw / Raw16 / Raw32).
	/// </summary>
	internal class MsgPackWriter
	{
		private Stream m_stream;

		public MsgPackWriter(Stream stream)
		{
			m_stream = stream;
		}

		public void WriteNil()
		{
			m_stream.WriteByte((byte)TypePrefixes.Nil);
		}

		public void Write(bool value)
		{
			m_stream.WriteByte((byte)(value ? TypePrefixes.True : TypePrefixes.False));
		}

		public void Write(long value)
		{
			if (value >= 0)
			{
				Write((ulong)value);
			}
			else if (value >= -32)
			{
				m_stream.WriteByte((byte)(sbyte)value);
			}
			else if (value >= sbyte.MinValue)
			{
				m_stream.WriteByte((byte)TypePrefixes.Int8);
				m_stream.WriteByte((byte)(sbyte)value);
			}
			else if (value >= short.MinValue)
			{
				m_stream.WriteByte((byte)TypePrefixes.Int16);
				WriteBigEndian((ulong)value, 2);
			}
			else if (value >= int.MinValue)
			{
				m_stream.WriteByte((byte)TypePrefixes.Int32);
				WriteBigEndian((ulong)value, 4);
			}
			else
			{
				m_stream.WriteByte((byte)TypePrefixes.Int64);
				WriteBigEndian((ulong)value, 8);
			}
		}

		public void Write(ulong value)
		{
			if (value <= 0x7f)
			{
				m_stream.WriteByte((byte)value);
			}
			else if (value <= byte.MaxValue)
			{
				m_stream.WriteByte((byte)TypePrefixes.UInt8);
				m_stream.WriteByte((byte)value);
			}
			else if (value <= ushort.MaxValue)
			{
				m_stream.WriteByte((byte)TypePrefixes.UInt16);
				WriteBigEndian(value, 2);
			}
			else if (value <= uint.MaxValue)
			{
				m_stream.WriteByte((byte)TypePrefixes.UInt32);
				WriteBigEndian(value, 4);
			}
			else
			{
				m_stream.WriteByte((byte)TypePrefixes.UInt64);
				WriteBigEndian(value, 8);
			}
		}

		public void Write(float value)
		{
			m_stream.WriteByte((byte)TypePrefixes.Float);
			WriteBigEndian((uint)global::System.BitConverter.SingleToInt32Bits(value), 4);
		}

		public void Write(double value)
		{
			m_stream.WriteByte((byte)TypePrefixes.Double);
			WriteBigEndian((ulong)global::System.BitConverter.DoubleToInt64Bits(value), 8);
		}

		public void WriteRaw(byte[] bytes)
		{
			var length = bytes.Length;
			if (length < 32)
			{
				m_stream.WriteByte((byte)((byte)TypePrefixes.FixRaw | length));
			}
			else if (length <= ushort.MaxValue)
			{
				m_stream.WriteByte((byte)TypePrefixes.Raw16);
				WriteBigEndian((ulong)length, 2);
			}
			else
			{
				m_stream.WriteByte((byte)TypePrefixes.Raw32);
				WriteBigEndian((ulong)length, 4);
			}
			m_stream.Write(bytes, 0, length);
		}

		public void WriteArrayHeader(int count)
		{
			WriteHeader(count, TypePrefixes.FixArray, TypePrefixes.Array16, TypePrefixes.Array32);
		}

		public void WriteMapHeader(int count)
		{
			WriteHeader(count, TypePrefixes.FixMap, TypePrefixes.Map16, TypePrefixes.Map32);
		}

		private void WriteHeader(int count, TypePrefixes fix, TypePrefixes prefix16, TypePrefixes prefix32)
		{
			if (count < 16)
			{
				m_stream.WriteByte((byte)((byte)fix | count));
			}
			else if (count <= ushort.MaxValue)
			{
				m_stream.WriteByte((byte)prefix16);
				WriteBigEndian((ulong)count, 2);
			}
			else
			{
				m_stream.WriteByte((byte)prefix32);
				WriteBigEndian((ulong)count, 4);
			}
		}

		private void WriteBigEndian(ulong value, int byteCount)
		{
			for (var i = byteCount - 1; i >= 0; i--)
			{
				m_stream.WriteByte((byte)(value >> (i * 8)));
			}
		}
	}
}

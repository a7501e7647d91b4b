using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Wup.Jce
{
	/// <summary>
	/// Writes tagged fields. Each field is a head byte, high nibble tag (15 = the tag follows in the
	/// next byte) and low nibble one of the JceType codes, followed by the value. Integers take
	/// the narrowest width that holds them; null strings, structs, lists and maps are skipped.
	/// </summary>
	public class JceOutputStream
	{
		private readonly MemoryStream _buffer = new MemoryStream();

		public byte[] ToByteArray()
		{
			return _buffer.ToArray();
		}

		public void Write(bool value, int tag)
		{
			Write(value ? 1L : 0L, tag);
		}

		public void Write(byte value, int tag)
		{
			Write((long) value, tag);
		}

		public void Write(short value, int tag)
		{
			Write((long) value, tag);
		}

		public void Write(int value, int tag)
		{
			Write((long) value, tag);
		}

		public void Write(long value, int tag)
		{
			if (value == 0)
			{
				WriteHead(JceType.Zero, tag);
			}
			else if (value >= sbyte.MinValue && value <= sbyte.MaxValue)
			{
				WriteHead(JceType.Int8, tag);
				_buffer.WriteByte((byte) (sbyte) value);
			}
			else if (value >= short.MinValue && value <= short.MaxValue)
			{
				WriteHead(JceType.Int16, tag);
				WriteBigEndian(value, 2);
			}
			else if (value >= int.MinValue && value <= int.MaxValue)
			{
				WriteHead(JceType.Int32, tag);
				WriteBigEndian(value, 4);
			}
			else
			{
				WriteHead(JceType.Int64, tag);
				WriteBigEndian(value, 8);
			}
		}

		public void Write(float value, int tag)
		{
			WriteHead(JceType.Float, tag);
			WriteBigEndian(BitConverter.SingleToInt32Bits(value), 4);
		}

		public void Write(double value, int tag)
		{
			WriteHead(JceType.Double, tag);
			WriteBigEndian(BitConverter.DoubleToInt64Bits(value), 8);
		}

		public void Write(string value, int tag)
		{
			if (value == null)
			{
				return;
			}
			WriteBlob(JceType.String, Encoding.UTF8.GetBytes(value), tag);
		}

		/// <summary>With isRequire a null string is written as an empty one, so a required read finds it.</summary>
		public void Write(string value, int tag, bool isRequire)
		{
			Write(value == null && isRequire ? string.Empty : value, tag);
		}

		public void Write(byte[] value, int tag)
		{
			if (value == null)
			{
				return;
			}
			WriteBlob(JceType.Bytes, value, tag);
		}

		public void Write(JceStruct value, int tag)
		{
			if (value == null)
			{
				return;
			}
			WriteHead(JceType.StructBegin, tag);
			value.WriteTo(this);
			WriteHead(JceType.StructEnd, 0);
		}

		/// <summary>A List&lt;byte&gt; is written as a byte blob, any other list element by element at tag 0.</summary>
		public void Write(IList value, int tag)
		{
			if (value == null)
			{
				return;
			}
			if (value is List<byte> bytes)
			{
				WriteBlob(JceType.Bytes, bytes.ToArray(), tag);
				return;
			}
			if (value is byte[] array)
			{
				WriteBlob(JceType.Bytes, array, tag);
				return;
			}
			WriteHead(JceType.List, tag);
			WriteBigEndian(value.Count, 4);
			foreach (object item in value)
			{
				WriteElement(item, 0);
			}
		}

		/// <summary>Entry count, then each key at tag 0 followed by its value at tag 1.</summary>
		public void Write(IDictionary value, int tag)
		{
			if (value == null)
			{
				return;
			}
			WriteHead(JceType.Map, tag);
			WriteBigEndian(value.Count, 4);
			foreach (DictionaryEntry entry in value)
			{
				WriteElement(entry.Key, 0);
				WriteElement(entry.Value, 1);
			}
		}

		/// <summary>Dispatches on the runtime type; null is skipped.</summary>
		public void Write(object value, int tag)
		{
			switch (value)
			{
				case null:
					return;
				case bool v: Write(v, tag); break;
				case byte v: Write(v, tag); break;
				case sbyte v: Write((long) v, tag); break;
				case short v: Write(v, tag); break;
				case ushort v: Write((long) v, tag); break;
				case int v: Write(v, tag); break;
				case uint v: Write((long) v, tag); break;
				case long v: Write(v, tag); break;
				case float v: Write(v, tag); break;
				case double v: Write(v, tag); break;
				case string v: Write(v, tag); break;
				case Enum v: Write(Convert.ToInt64(v), tag); break;
				case JceStruct v: Write(v, tag); break;
				case IDictionary v: Write(v, tag); break;
				case IList v: Write(v, tag); break;
				default:
					throw new JceEncodeException("cannot write " + value.GetType() + " at tag " + tag);
			}
		}

		private void WriteElement(object item, int tag)
		{
			if (item == null)
			{
				throw new JceEncodeException("null element in a list or map at tag " + tag);
			}
			Write(item, tag);
		}

		private void WriteBlob(byte type, byte[] data, int tag)
		{
			WriteHead(type, tag);
			WriteBigEndian(data.Length, 4);
			_buffer.Write(data, 0, data.Length);
		}

		private void WriteHead(byte type, int tag)
		{
			if (tag < 0 || tag > 255)
			{
				throw new JceEncodeException("tag out of range: " + tag);
			}
			if (tag < 15)
			{
				_buffer.WriteByte((byte) ((tag << 4) | type));
			}
			else
			{
				_buffer.WriteByte((byte) (0xF0 | type));
				_buffer.WriteByte((byte) tag);
			}
		}

		private void WriteBigEndian(long value, int size)
		{
			for (int i = size - 1; i >= 0; i--)
			{
				_buffer.WriteByte((byte) (value >> (i * 8)));
			}
		}
	}

	/// <summary>Type codes of the low nibble of a head byte.</summary>
	public static class JceType
	{
		public const byte Int8 = 0;
		public const byte Int16 = 1;
		public const byte Int32 = 2;
		public const byte Int64 = 3;
		public const byte Float = 4;
		public const byte Double = 5;
		public const byte String = 6;
		public const byte Map = 7;
		public const byte List = 8;
		public const byte StructBegin = 9;
		public const byte StructEnd = 10;
		public const byte Zero = 11;
		public const byte Bytes = 12;
	}
}

/*
 * Decodes Jce-encoded data, where each field is a head (type and tag) followed by its value, into
 * primitives, strings, byte arrays, enums, lists, maps and JceStruct objects. Each typed Read
 * calls ReadField, which uses SkipToTag to find the tag's head and ReadValue to convert the value
 * to the requested type. ReadStruct recurses through the struct's own ReadFrom, so reads must
 * happen while that struct is the current one. _pos and _fieldsStart are the shared state: the
 * first is the read position, the second marks where the current struct's fields begin, and
 * ReadStruct saves and restores it around each nested struct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Wup.Jce
{
	/// <summary>
	/// Reads what JceOutputStream writes. A field is looked up by tag among the fields of the
	/// struct being read (the top-level data or the current nested struct), in any order; unknown
	/// fields are skipped. A missing required tag throws JceDecodeException, a missing optional tag
	/// returns the proto value. Lists, maps and structs are built from the proto's runtime type, or
	/// from the declared type when proto is null.
	/// </summary>
	public class JceInputStream
	{
		private readonly byte[] _buffer;
		/// <summary>
		/// _pos is the next byte to read. _fieldsStart is where SkipToTag wraps back to when a tag
		/// is not found ahead of the current position.
		/// </summary>
		private int _pos;
		private int _fieldsStart;

		public JceInputStream(byte[] buffer, int offset)
		{
			if (buffer == null)
			{
				throw new JceDecodeException("no data to decode");
			}
			if (offset < 0 || offset > buffer.Length)
			{
				throw new JceDecodeException("offset " + offset + " outside data of length " + buffer.Length);
			}
			_buffer = buffer;
			_pos = offset;
			_fieldsStart = offset;
		}

		public bool Read(bool proto, int tag, bool isRequire)
		{
			return (bool) ReadField(typeof(bool), proto, tag, isRequire);
		}

		public byte Read(byte proto, int tag, bool isRequire)
		{
			return (byte) ReadField(typeof(byte), proto, tag, isRequire);
		}

		public short Read(short proto, int tag, bool isRequire)
		{
			return (short) ReadField(typeof(short), proto, tag, isRequire);
		}

		public int Read(int proto, int tag, bool isRequire)
		{
			return (int) ReadField(typeof(int), proto, tag, isRequire);
		}

		public long Read(long proto, int tag, bool isRequire)
		{
			return (long) ReadField(typeof(long), proto, tag, isRequire);
		}

		public float Read(float proto, int tag, bool isRequire)
		{
			return (float) ReadField(typeof(float), proto, tag, isRequire);
		}

		public double Read(double proto, int tag, bool isRequire)
		{
			return (double) ReadField(typeof(double), proto, tag, isRequire);
		}

		public string Read(string proto, int tag, bool isRequire)
		{
			return (string) ReadField(typeof(string), proto, tag, isRequire);
		}

		/// <summary>Structs, lists, maps, byte arrays and enums.</summary>
		public T Read<T>(T proto, int tag, bool isRequire)
		{
			// The runtime type of proto is preferred, so a proto holding a concrete list or struct
			// builds that type; with a null proto the declared T is used.
			Type type = proto != null ? proto.GetType() : typeof(T);
			return (T) ReadField(type, proto, tag, isRequire);
		}

		private object ReadField(Type type, object proto, int tag, bool isRequire)
		{
			byte wireType;
			if (!SkipToTag(tag, out wireType))
			{
				if (isRequire)
				{
					throw new JceDecodeException("required tag " + tag + " (" + type.Name + ") not found");
				}
				// The optional default is the caller's own proto, returned unchanged.
				return proto;
			}
			return ReadValue(type, wireType, tag);
		}

		/// <summary>Finds the field from the current position on, then from the start of the struct's fields.</summary>
		private bool SkipToTag(int tag, out byte wireType)
		{
			// The search has two passes: from the current position to the end of the struct, then
			// from the struct's first field up to where the search began. For example, with fields
			// tagged 0, 1 and 2 read in the order 2, 0, the first pass for tag 0 stops at the end
			// marker and the second pass finds it.
			int start = _pos;
			if (Scan(tag, _buffer.Length, out wireType))
			{
				return true;
			}
			_pos = _fieldsStart;
			if (Scan(tag, start, out wireType))
			{
				return true;
			}
			// When the tag is absent, the position is restored so the next read continues from the
			// same place.
			_pos = start;
			return false;
		}

		private bool Scan(int tag, int limit, out byte wireType)
		{
			while (_pos < limit)
			{
				int headStart = _pos;
				int fieldTag;
				ReadHead(out wireType, out fieldTag);
				if (wireType == JceType.StructEnd)
				{
					// Rewinding to the head leaves the end marker unread, so Scan never crosses
					// into an enclosing struct's fields and ReadStruct still finds the marker.
					_pos = headStart;
					return false;
				}
				if (fieldTag == tag)
				{
					return true;
				}
				Skip(wireType);
			}
			wireType = 0;
			return false;
		}

		private object ReadValue(Type type, byte wireType, int tag)
		{
			if (type == typeof(bool))
			{
				// Any nonzero integer reads as true.
				return ReadInteger(wireType, tag) != 0;
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, ReadInteger(wireType, tag));
			}
			if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort)
				|| type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong))
			{
				long value = ReadInteger(wireType, tag);
				try
				{
					// The value is range-checked against the target type, so 300 read into a byte
					// throws JceDecodeException instead of wrapping.
					return Convert.ChangeType(value, type);
				}
				catch (OverflowException)
				{
					throw new JceDecodeException("value " + value + " at tag " + tag + " does not fit " + type.Name);
				}
			}
			if (type == typeof(float))
			{
				// ReadReal also accepts integer wire types, so an integer field can be read as
				// float or double.
				return (float) ReadReal(wireType, tag);
			}
			if (type == typeof(double))
			{
				return ReadReal(wireType, tag);
			}
			if (type == typeof(string))
			{
				Expect(wireType, JceType.String, tag);
				return Encoding.UTF8.GetString(ReadBlob());
			}
			if (type == typeof(byte[]))
			{
				Expect(wireType, JceType.Bytes, tag);
				return ReadBlob();
			}
			// Abstract struct types are excluded because Activator cannot construct them.
			if (typeof(JceStruct).IsAssignableFrom(type) && !type.IsAbstract)
			{
				Expect(wireType, JceType.StructBegin, tag);
				return ReadStruct(type);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return ReadList(type, wireType, tag);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				Expect(wireType, JceType.Map, tag);
				return ReadMap(type);
			}
			throw new JceDecodeException("cannot read type " + type + " at tag " + tag);
		}

		private object ReadStruct(Type type)
		{
			// True allows a non-public parameterless constructor.
			JceStruct value = (JceStruct) Activator.CreateInstance(type, true);
			int outerStart = _fieldsStart;
			// Saving the outer start and setting a new one scopes SkipToTag's wrap-around to this
			// struct's fields; it is restored after the end marker.
			_fieldsStart = _pos;
			value.ReadFrom(this);
			// Skip the fields the struct did not read, up to and including its end marker.
			while (true)
			{
				byte wireType;
				int fieldTag;
				ReadHead(out wireType, out fieldTag);
				if (wireType == JceType.StructEnd)
				{
					break;
				}
				Skip(wireType);
			}
			_fieldsStart = outerStart;
			return value;
		}

		private object ReadList(Type type, byte wireType, int tag)
		{
			Type elementType = type.GetGenericArguments()[0];
			// A list of bytes may arrive as a single Bytes blob instead of a List of elements.
			if (elementType == typeof(byte) && wireType == JceType.Bytes)
			{
				return new List<byte>(ReadBlob());
			}
			Expect(wireType, JceType.List, tag);
			int count = ReadCount();
			IList list = (IList) Activator.CreateInstance(type);
			for (int i = 0; i < count; i++)
			{
				// Elements are read in order and each must carry tag 0.
				list.Add(ReadElement(elementType, 0));
			}
			return list;
		}

		private object ReadMap(Type type)
		{
			Type[] args = type.GetGenericArguments();
			int count = ReadCount();
			IDictionary map = (IDictionary) Activator.CreateInstance(type);
			for (int i = 0; i < count; i++)
			{
				object key = ReadElement(args[0], 0);
				// Keys carry tag 0 and values tag 1; a repeated key overwrites the earlier entry,
				// so the last one wins.
				map[key] = ReadElement(args[1], 1);
			}
			return map;
		}

		/// <summary>List elements and map entries are positional: the next head must carry the tag.</summary>
		private object ReadElement(Type type, int tag)
		{
			byte wireType;
			int fieldTag;
			ReadHead(out wireType, out fieldTag);
			if (fieldTag != tag || wireType == JceType.StructEnd)
			{
				throw new JceDecodeException("expected element at tag " + tag + ", found tag " + fieldTag + " type " + wireType);
			}
			return ReadValue(type, wireType, tag);
		}

		private long ReadInteger(byte wireType, int tag)
		{
			switch (wireType)
			{
				case JceType.Zero: return 0;
				// Int8 is sign-extended, so byte 0xFF reads as -1.
				case JceType.Int8: return (sbyte) ReadByte();
				case JceType.Int16: return (short) ReadBigEndian(2);
				// The cast to int sign-extends, so bytes FF FF FF FE read as -2, not 4294967294.
				case JceType.Int32: return (int) ReadBigEndian(4);
				case JceType.Int64: return ReadBigEndian(8);
				default:
					throw new JceDecodeException("integer expected at tag " + tag + ", found type " + wireType);
			}
		}

		private double ReadReal(byte wireType, int tag)
		{
			switch (wireType)
			{
				// The four big-endian bytes are the IEEE 754 bit pattern of the float.
				case JceType.Float: return BitConverter.Int32BitsToSingle((int) ReadBigEndian(4));
				case JceType.Double: return BitConverter.Int64BitsToDouble(ReadBigEndian(8));
				default: return ReadInteger(wireType, tag);
			}
		}

		private void Skip(byte wireType)
		{
			switch (wireType)
			{
				case JceType.Zero: break;
				case JceType.Int8: Advance(1); break;
				case JceType.Int16: Advance(2); break;
				case JceType.Int32: case JceType.Float: Advance(4); break;
				case JceType.Int64: case JceType.Double: Advance(8); break;
				case JceType.String: case JceType.Bytes: Advance(ReadCount()); break;
				case JceType.List: SkipElements(ReadCount()); break;
				// A map holds a key and a value per entry; the long multiplication keeps a large
				// count from overflowing int.
				case JceType.Map: SkipElements(ReadCount() * 2L); break;
				case JceType.StructBegin:
					while (true)
					{
						byte fieldType;
						int fieldTag;
						ReadHead(out fieldType, out fieldTag);
						if (fieldType == JceType.StructEnd)
						{
							break;
						}
						Skip(fieldType);
					}
					break;
				default:
					throw new JceDecodeException("unknown type " + wireType + " at offset " + _pos);
			}
		}

		private void SkipElements(long count)
		{
			for (long i = 0; i < count; i++)
			{
				byte wireType;
				int tag;
				ReadHead(out wireType, out tag);
				Skip(wireType);
			}
		}

		private void Expect(byte wireType, byte expected, int tag)
		{
			if (wireType != expected)
			{
				throw new JceDecodeException("type " + expected + " expected at tag " + tag + ", found " + wireType);
			}
		}

		private void ReadHead(out byte wireType, out int tag)
		{
			byte head = ReadByte();
			// The low four bits give the wire type and the high four the tag. A tag of 15 means
			// the real tag is in the next byte, so head 0xF2 followed by 20 gives type 2 and tag
			// 20.
			wireType = (byte) (head & 0x0F);
			tag = head >> 4;
			if (tag == 15)
			{
				tag = ReadByte();
			}
		}

		private byte[] ReadBlob()
		{
			int length = ReadCount();
			byte[] data = new byte[length];
			Array.Copy(_buffer, _pos, data, 0, length);
			_pos += length;
			return data;
		}

		private int ReadCount()
		{
			int count = (int) ReadBigEndian(4);
			// Lengths are bounded by the bytes left, so a corrupt length throws here before the
			// array is allocated.
			if (count < 0 || count > _buffer.Length - _pos)
			{
				throw new JceDecodeException("bad length " + count + " at offset " + _pos);
			}
			return count;
		}

		private void Advance(int count)
		{
			// The check comes before moving, so a truncated field throws and leaves _pos where it
			// was.
			if (count > _buffer.Length - _pos)
			{
				throw new JceDecodeException("data ends inside a field at offset " + _pos);
			}
			_pos += count;
		}

		private byte ReadByte()
		{
			if (_pos >= _buffer.Length)
			{
				throw new JceDecodeException("data ends at offset " + _pos);
			}
			return _buffer[_pos++];
		}

		private long ReadBigEndian(int size)
		{
			Advance(size);
			long value = 0;
			for (int i = _pos - size; i < _pos; i++)
			{
				// Bytes combine big-endian, so 01 02 reads as 0x0102, that is 258.
				value = (value << 8) | _buffer[i];
			}
			return value;
		}
	}
}

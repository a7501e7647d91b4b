using System.Collections.Generic;
using Wup.Jce;

/// <summary>Whole-struct encoding and decoding with the Wup.Jce streams.</summary>
public static class JceUtils
{
	/// <summary>Null in, null out.</summary>
	public static byte[] Encode(JceStruct jceStruct)
	{
		if (jceStruct == null)
		{
			return null;
		}
		JceOutputStream os = new JceOutputStream();
		jceStruct.WriteTo(os);
		return os.ToByteArray();
	}

	/// <summary>Reads a T from data starting at offset; malformed data throws JceDecodeException.</summary>
	public static T Decode<T>(byte[] data, int offset) where T : JceStruct, new()
	{
		T result = new T();
		result.ReadFrom(new JceInputStream(data, offset));
		return result;
	}

	public static T Decode<T>(List<byte> data, int offset) where T : JceStruct, new()
	{
		if (data == null)
		{
			throw new JceDecodeException("no data to decode");
		}
		return Decode<T>(data.ToArray(), offset);
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Wup.Jce;

/// <summary>
/// Keeps encoded structs on disk: the entry for a key is the folder
/// persistentDataPath/jcecache/key holding one data file.
/// </summary>
public static class JceCache
{
	private const string TAG = "JceCache";
	private const string CacheFolder = "jcecache";
	private const string DataFileName = "data.jce";

	/// <summary>The entry folder of key, or the file fileName inside it when fileName is not null.</summary>
	public static string getPath(string key, string fileName)
	{
		string folder = Path.Combine(Application.persistentDataPath, CacheFolder, key);
		return fileName == null ? folder : Path.Combine(folder, fileName);
	}

	public static void writeJce2Cache(string key, JceStruct value)
	{
		if (string.IsNullOrEmpty(key) || value == null)
		{
			return;
		}
		try
		{
			Directory.CreateDirectory(getPath(key, null));
			string path = getPath(key, DataFileName);
			string temp = path + ".tmp";
			File.WriteAllBytes(temp, JceUtils.Encode(value));
			File.Move(temp, path, true);
		}
		catch (IOException e)
		{
			LogUtils.e(TAG, "writeJce2Cache " + key + " failed: " + e.Message);
		}
	}

	/// <summary>Null when the entry is missing or cannot be decoded.</summary>
	public static T readJceFromCache<T>(string key) where T : JceStruct, new()
	{
		byte[] data = ReadData(key);
		if (data == null)
		{
			return null;
		}
		try
		{
			return JceUtils.Decode<T>(data, 0);
		}
		catch (JceDecodeException e)
		{
			LogUtils.e(TAG, "readJceFromCache " + key + " failed: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Reads an entry holding a list at tag 0 whose elements are of elementType (T when null).
	/// Null when the entry is missing or cannot be decoded.
	/// </summary>
	public static List<T> readListFromCache<T>(string key, Type elementType)
	{
		byte[] data = ReadData(key);
		if (data == null)
		{
			return null;
		}
		Type type = elementType ?? typeof(T);
		if (!typeof(T).IsAssignableFrom(type))
		{
			LogUtils.e(TAG, "readListFromCache " + key + ": " + type + " is not a " + typeof(T));
			return null;
		}
		try
		{
			object proto = Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
			System.Collections.IList read = (System.Collections.IList) new JceInputStream(data, 0).Read(proto, 0, true);
			List<T> result = new List<T>(read.Count);
			foreach (object item in read)
			{
				result.Add((T) item);
			}
			return result;
		}
		catch (JceDecodeException e)
		{
			LogUtils.e(TAG, "readListFromCache " + key + " failed: " + e.Message);
			return null;
		}
	}

	private static byte[] ReadData(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}
		string path = getPath(key, DataFileName);
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			return File.ReadAllBytes(path);
		}
		catch (IOException e)
		{
			LogUtils.e(TAG, "read " + key + " failed: " + e.Message);
			return null;
		}
	}
}

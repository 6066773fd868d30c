// Stand-in for Easy Save 2's storage: one file per name under Application.persistentDataPath holding
// tagged records. File layout (BinaryWriter): "ES2STUB1", record count, then per record: tag, byte
// count, bytes. A record holds one value: bool, byte, int, long, float, double, string, or a
// one-dimensional array of those (length, then the elements). Paths are "name" or "name?tag=key".
// Files are read again whenever they change on disk; the cache clears on WorldReset.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal static class ES2File
{
	private const string Magic = "ES2STUB1";

	private class Entry
	{
		public DateTime stamp;
		public long length;
		public Dictionary<string, byte[]> records;
	}

	private static readonly Dictionary<string, Entry> _cache = new Dictionary<string, Entry>();

	static ES2File()
	{
		StubHost.WorldReset += () => _cache.Clear();
	}

	// "saveData?tag=Key" -> ("<persistentDataPath>/saveData", "Key"); no tag gives "".
	public static void ParsePath(string path, out string fullPath, out string tag)
	{
		string name = path;
		tag = string.Empty;
		int q = path.IndexOf('?');
		if (q >= 0)
		{
			name = path.Substring(0, q);
			// Only tag is read; Easy Save 2 path parameters such as encrypt or password are
			// ignored in this stub.
			foreach (string part in path.Substring(q + 1).Split('&'))
			{
				if (part.StartsWith("tag=", StringComparison.Ordinal))
				{
					tag = part.Substring(4);
				}
			}
		}
		fullPath = Path.IsPathRooted(name) ? name : Path.Combine(Application.persistentDataPath, name);
	}

	public static bool FileExists(string fullPath)
	{
		return File.Exists(fullPath);
	}

	// The file's records (a copy callers may change); an absent file has none.
	public static Dictionary<string, byte[]> Read(string fullPath)
	{
		return new Dictionary<string, byte[]>(_records(fullPath));
	}

	public static bool Has(string fullPath, string tag)
	{
		return _records(fullPath).ContainsKey(tag);
	}

	public static byte[] Get(string fullPath, string tag)
	{
		byte[] bytes;
		if (!_records(fullPath).TryGetValue(tag, out bytes))
		{
			throw new KeyNotFoundException("ES2: no data with tag \"" + tag + "\" in " + fullPath);
		}
		return bytes;
	}

	public static void Write(string fullPath, Dictionary<string, byte[]> records)
	{
		string dir = Path.GetDirectoryName(fullPath);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		using (var stream = new MemoryStream())
		{
			using (var w = new BinaryWriter(stream))
			{
				w.Write(Magic);
				w.Write(records.Count);
				foreach (KeyValuePair<string, byte[]> r in records)
				{
					w.Write(r.Key);
					w.Write(r.Value.Length);
					w.Write(r.Value);
				}
			}
			File.WriteAllBytes(fullPath, stream.ToArray());
		}
		_cache.Remove(fullPath);
	}

	private static Dictionary<string, byte[]> _records(string fullPath)
	{
		var info = new FileInfo(fullPath);
		if (!info.Exists)
		{
			_cache.Remove(fullPath);
			return new Dictionary<string, byte[]>();
		}
		Entry entry;
		if (_cache.TryGetValue(fullPath, out entry) && entry.stamp == info.LastWriteTimeUtc && entry.length == info.Length)
		{
			return entry.records;
		}
		var records = new Dictionary<string, byte[]>();
		using (var r = new BinaryReader(File.OpenRead(fullPath)))
		{
			// Files saved by the real Easy Save 2 lack this stub's header, so they throw here
			// instead of loading.
			if (r.ReadString() != Magic)
			{
				throw new IOException("ES2: " + fullPath + " is not an Easy Save file");
			}
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string tag = r.ReadString();
				int length = r.ReadInt32();
				records[tag] = r.ReadBytes(length);
			}
		}
		_cache[fullPath] = new Entry { stamp = info.LastWriteTimeUtc, length = info.Length, records = records };
		return records;
	}

	// ---- values ----

	public static byte[] Encode(object value, Type type)
	{
		using (var stream = new MemoryStream())
		{
			using (var w = new BinaryWriter(stream))
			{
				EncodeTo(w, value, type);
			}
			return stream.ToArray();
		}
	}

	public static void EncodeTo(BinaryWriter w, object value, Type type)
	{
		if (type.IsArray)
		{
			Array array = (Array)value;
			Type element = type.GetElementType();
			if (array == null)
			{
				w.Write(-1);
				return;
			}
			w.Write(array.Length);
			foreach (object item in array)
			{
				_writeSingle(w, item, element);
			}
			return;
		}
		_writeSingle(w, value, type);
	}

	public static object Decode(byte[] bytes, Type type)
	{
		using (var r = new BinaryReader(new MemoryStream(bytes)))
		{
			return DecodeFrom(r, type);
		}
	}

	public static object DecodeFrom(BinaryReader r, Type type)
	{
		if (type.IsArray)
		{
			Type element = type.GetElementType();
			int length = r.ReadInt32();
			if (length < 0)
			{
				return null;
			}
			Array array = Array.CreateInstance(element, length);
			for (int i = 0; i < length; i++)
			{
				array.SetValue(_readSingle(r, element), i);
			}
			return array;
		}
		return _readSingle(r, type);
	}

	private static void _writeSingle(BinaryWriter w, object value, Type type)
	{
		if (type == typeof(bool)) { w.Write((bool)value); }
		else if (type == typeof(byte)) { w.Write((byte)value); }
		else if (type == typeof(int)) { w.Write((int)value); }
		else if (type == typeof(long)) { w.Write((long)value); }
		else if (type == typeof(float)) { w.Write((float)value); }
		else if (type == typeof(double)) { w.Write((double)value); }
		else if (type == typeof(string))
		{
			w.Write(value != null);
			if (value != null)
			{
				w.Write((string)value);
			}
		}
		else
		{
			// Easy Save 2 can also save Unity types such as Vector3 and Color, along with lists
			// and dictionaries; this stub throws for any type outside its primitive set.
			throw new NotSupportedException("ES2: values of type " + type + " are not supported");
		}
	}

	private static object _readSingle(BinaryReader r, Type type)
	{
		if (type == typeof(bool)) { return r.ReadBoolean(); }
		if (type == typeof(byte)) { return r.ReadByte(); }
		if (type == typeof(int)) { return r.ReadInt32(); }
		if (type == typeof(long)) { return r.ReadInt64(); }
		if (type == typeof(float)) { return r.ReadSingle(); }
		if (type == typeof(double)) { return r.ReadDouble(); }
		if (type == typeof(string)) { return r.ReadBoolean() ? r.ReadString() : null; }
		throw new NotSupportedException("ES2: values of type " + type + " are not supported");
	}
}

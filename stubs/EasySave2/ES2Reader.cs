// Stand-in for Easy Save 2's ES2Reader: opens a save file ("saveData"; a "?tag=" part is ignored) and
// reads tagged values from it, as they were when the reader was created.
//   if (reader.TagExists(tag)) { info._playCount = reader.Read<int>(tag); }   // arrays: reader.Read<int[]>(tag)
using System;
using System.Collections.Generic;

public class ES2Reader : IDisposable
{
	private readonly string _fullPath;
	private readonly Dictionary<string, byte[]> _records;

	private ES2Reader(string fullPath)
	{
		_fullPath = fullPath;
		_records = ES2File.Read(fullPath);
	}

	public static ES2Reader Create(string path)
	{
		string fullPath;
		string tag;
		ES2File.ParsePath(path, out fullPath, out tag);
		return new ES2Reader(fullPath);
	}

	public bool TagExists(string tag)
	{
		return _records.ContainsKey(tag);
	}

	/// <summary>The value stored under the tag; throws KeyNotFoundException when the file has no such tag.</summary>
	public T Read<T>(string tag)
	{
		byte[] bytes;
		if (!_records.TryGetValue(tag, out bytes))
		{
			throw new KeyNotFoundException("ES2: no data with tag \"" + tag + "\" in " + _fullPath);
		}
		return (T)ES2File.Decode(bytes, typeof(T));
	}

	public void Dispose()
	{
	}
}

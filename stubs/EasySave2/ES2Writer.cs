// Stand-in for Easy Save 2's ES2Writer: opens a save file ("saveData"; a "?tag=" part is ignored) and
// writes tagged values into it, keeping the file's other tags. Changes reach the file on Dispose.
// An ES2Type (e.g. the project's ES2UserType_StagePlayInfo) writes each field under a tag of its own:
//   writer.Write(info._playCount, "StagePlayInfo3_playCount");
using System;
using System.Collections.Generic;

public class ES2Writer : IDisposable
{
	private readonly string _fullPath;
	private readonly Dictionary<string, byte[]> _records;
	private bool _changed;

	private ES2Writer(string fullPath)
	{
		_fullPath = fullPath;
		_records = ES2File.Read(fullPath);
	}

	public static ES2Writer Create(string path)
	{
		string fullPath;
		string tag;
		ES2File.ParsePath(path, out fullPath, out tag);
		return new ES2Writer(fullPath);
	}

	/// <summary>Stores the value (bool, byte, int, long, float, double, string, or an array of those) under the tag, replacing what the tag held.</summary>
	public void Write<T>(T value, string tag)
	{
		_records[tag] = ES2File.Encode(value, typeof(T));
		_changed = true;
	}

	public void Dispose()
	{
		if (_changed)
		{
			ES2File.Write(_fullPath, _records);
			_changed = false;
		}
	}
}

// Stand-in for Easy Save 2's ES2 class: real persistence of tagged values ("saveData?tag=Key": file name
// before '?', tag after) in one file per name under Application.persistentDataPath (see ES2File.cs).
public static class ES2
{
	public static void Save<T>(T value, string path)
	{
		string fullPath;
		string tag;
		ES2File.ParsePath(path, out fullPath, out tag);
		var records = ES2File.Read(fullPath);
		records[tag] = ES2File.Encode(value, typeof(T));
		ES2File.Write(fullPath, records);
	}

	public static T Load<T>(string path)
	{
		string fullPath;
		string tag;
		ES2File.ParsePath(path, out fullPath, out tag);
		return (T)ES2File.Decode(ES2File.Get(fullPath, tag), typeof(T));
	}

	public static T[] LoadArray<T>(string path)
	{
		return Load<T[]>(path);
	}

	// With a tag: whether the file holds that tag; without: whether the file exists.
	public static bool Exists(string path)
	{
		string fullPath;
		string tag;
		ES2File.ParsePath(path, out fullPath, out tag);
		if (path.IndexOf('?') < 0)
		{
			return ES2File.FileExists(fullPath);
		}
		return ES2File.Has(fullPath, tag);
	}
}

// Stand-in for CRI ADX2 (CriAtom, CriAtomEx, CriAtomExAcb): the sound device. Cue sheets hold no cue data
// here (no ACB files), category volumes are kept, and what would be heard is written to the log.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	private static readonly Dictionary<string, CriAtomExAcb> _acbs = new Dictionary<string, CriAtomExAcb>();
	private static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();

	static CriAtom()
	{
		StubHost.WorldReset += () =>
		{
			_acbs.Clear();
			_categoryVolumes.Clear();
		};
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomExAcb acb;
		if (!_acbs.TryGetValue(cueSheetName, out acb))
		{
			acb = new CriAtomExAcb();
			_acbs[cueSheetName] = acb;
		}
		return acb;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		float old;
		if (_categoryVolumes.TryGetValue(name, out old) && old == volume)
		{
			return;
		}
		_categoryVolumes[name] = volume;
		Debug.Log("[CRI] category " + name + " volume " + volume.ToString("0.###"));
	}
}

public static class CriAtomEx
{
	public struct CueInfo
	{
		public string name;
	}
}

public class CriAtomExAcb
{
	private readonly CriAtomEx.CueInfo[] _cues = new CriAtomEx.CueInfo[0];

	internal CriAtomExAcb()
	{
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return _cues;
	}
}

public struct CriAtomExPlayback
{
	internal CriAtomExPlayback(uint id)
	{
		this.id = id;
	}

	internal readonly uint id;
}

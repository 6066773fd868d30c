// Stand-in for Easy TTS (EasyTTSUtil): the device's text-to-speech engine set. The engine the app
// initializes with stands in as the one installed engine (speech itself goes through the Android
// activity stand-in, which logs it); the settings screen is logged.
using UnityEngine;

public static class EasyTTSUtil
{
	private static string _locale;
	private static string _enginePackage;

	static EasyTTSUtil()
	{
		StubHost.WorldReset += () =>
		{
			_locale = null;
			_enginePackage = null;
		};
	}

	public static void Initialize(string locale, string enginePackage)
	{
		_locale = locale;
		_enginePackage = enginePackage;
		Debug.Log("[EasyTTS] Initialize " + locale + " engine " + enginePackage);
	}

	public static string[] GetEnginePkgArray()
	{
		return string.IsNullOrEmpty(_enginePackage) ? new string[0] : new string[] { _enginePackage };
	}

	public static string[] GetEngineNameArray()
	{
		return string.IsNullOrEmpty(_enginePackage) ? new string[0] : new string[] { _enginePackage + " (" + _locale + ")" };
	}

	public static void OpenTTSSetting()
	{
		Debug.Log("[EasyTTS] OpenTTSSetting: the text-to-speech settings screen opens");
	}
}

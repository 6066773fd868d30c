/// <summary>
/// アプリのバージョン (PlayerSettings.bundleVersion と同じ値).
/// バージョンはここだけに書く. ContextProduct.Version もこの値を返す.
/// </summary>
public static class version
{
	public const string bundleversion = "1.0.0";
}

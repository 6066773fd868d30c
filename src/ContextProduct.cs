/// <summary>
/// 製品情報.
/// </summary>
public class ContextProduct
{
	/// <summary>
	/// バージョン情報.
	/// </summary>
	public class VersionInfo
	{
		// version.bundleversion をそのまま返す(値は一箇所だけ).
		public string bundleversion
		{
			get { return version.bundleversion; }
		}
	}

	private static ContextProduct _instance = null;

	private VersionInfo _version = new VersionInfo();

	/// <summary>
	/// The single instance is created on the first call and returned afterwards, along with the
	/// same VersionInfo, whose bundleversion is read again from version on every access.
	/// </summary>
	public static ContextProduct GetInstance()
	{
		if( null == _instance )
		{
			_instance = new ContextProduct();
		}
		return _instance;
	}

	public VersionInfo Version
	{
		get { return _version; }
	}
}

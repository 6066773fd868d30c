/*
 * Compares the version listed in the store with version.bundleversion and offers an update dialog
 * when the store's is newer. CheckStart runs _check as a coroutine, which fetches the Google Play
 * page, or on iPhone the iTunes lookup JSON. It parses the version, compares it and, if display is
 * allowed, opens the shared message box with update and cancel buttons. _coroutine prevents
 * overlapping checks. The last-check time is saved only when a display check runs to its end, so
 * failed or undisplayable checks are tried again on the next CheckStart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using LitJson;

/// <summary>
/// ストアのバージョンをチェックして、新しいバージョンがあればアップデートのお知らせを出す.
/// チェックは PlayerPrefs "lastUpdateCheckDateTime" から一定時間(既定1日)に1回.
/// </summary>
public class checkUpdateScript : MonoBehaviour
{
	// ストアに登録しているアプリID(パッケージ名/バンドルID)
	private const string AppId = "com.example.wordapp";
	// 取得・解析に失敗したときのバージョン
	private const string DefaultVersion = "1.0.0";
	// 最終チェック日時の PlayerPrefs キー
	private const string LastUpdateCheckDateTimeKey = "lastUpdateCheckDateTime";
	private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

	private static checkUpdateScript _instance = null;

	[SerializeField]
	[Header("チェック間隔(時間)")]
	private int _checkIntervalHours = 24;

	[SerializeField]
	[Multiline]
	[Header("アップデートのお知らせ文言 {0}:ストアのバージョン {1}:アプリのバージョン")]
	private string _updateMessageText = "新版本 {0} 已发布。\n请更新。";

	/// <summary>
	/// Starts false, so a newer version found before IsDisplayEnable is set true is neither shown
	/// nor recorded as checked.
	/// </summary>
	private bool _isDisplayEnable = false;
	private bool _forceCheck = false;
	/// <summary>
	/// Holds the running display check and is reset on each of its exits; while it is non-null,
	/// CheckStart returns at once.
	/// </summary>
	private IEnumerator _coroutine = null;
	private string _storePageUrl = string.Empty;
	// アップデートのお知らせを出しているか
	private bool _isOpen = false;

	public static checkUpdateScript GetInstance()
	{
		if( !_instance )
		{
			GameObject gameSystem = GameObject.Find( "GameSystem" );
			if( gameSystem )
			{
				_instance = gameSystem.GetComponent<checkUpdateScript>();
				if( !_instance )
				{
					_instance = gameSystem.AddComponent<checkUpdateScript>();
				}
			}
		}
		return _instance;
	}

	/// <summary>
	/// アップデートのお知らせを表示してよいか. false にすると表示中のお知らせも消す(ゲーム画面へ).
	/// </summary>
	public bool IsDisplayEnable
	{
		set
		{
			_isDisplayEnable = value;
			// Closes only while the open box is still this dialog, so turning display off does not
			// close another message that replaced it.
			if( !_isDisplayEnable && _isOpenUpdateMessage() )
			{
				ObjMsgBoxDefault.GetInstance().Close();
			}
		}
	}

	/// <summary>
	/// true にすると次の CheckStart はチェック間隔を無視してチェックする.
	/// </summary>
	public bool ForceCheck
	{
		set { _forceCheck = value; }
	}

	private void Awake()
	{
		if( !_instance )
		{
			_instance = this;
		}
	}

	/// <summary>
	/// バージョンチェック開始. 前回から間隔が空いていなければ何もしない.
	/// </summary>
	public void CheckStart()
	{
		if( null != _coroutine )
		{
			return;
		}

		// The force flag is cleared only when a check actually starts, so a ForceCheck set while a
		// check is running applies to the next call.
		if( !_forceCheck && !_isCheckTime() )
		{
			Debug.Log( "[ms020] checkUpdateScript skip : last check " + PlayerPrefs.GetString( LastUpdateCheckDateTimeKey, string.Empty ) );
			return;
		}
		_forceCheck = false;

		_coroutine = _check( true );
		StartCoroutine( _coroutine );
	}

	/// <summary>
	/// ストアのバージョンを取得してコンソールに表示する(デバッグ用).
	/// </summary>
	public void GetStoreVersion()
	{
		// This check is not tracked in _coroutine and never saves the check time, so it can run
		// alongside a display check.
		StartCoroutine( _check( false ) );
	}

	//--------------------------------------------------------------------------
	// ストア
	//--------------------------------------------------------------------------

	public static string GetAndroidStoreUrl()
	{
		return "https://play.google.com/store/apps/details?id=" + AppId;
	}

	public static WWW CreateAndroidStoreWww( string url )
	{
		return new WWW( url );
	}

	/// <summary>
	/// Google Play のページから &lt;div itemprop="softwareVersion"&gt; のバージョンを取り出す. なければ 1.0.0.
	/// </summary>
	public static string GetAndroidStoreStringToVersion( string pageText )
	{
		if( string.IsNullOrEmpty( pageText ) )
		{
			return DefaultVersion;
		}
		// Captures the text between the tag's closing > and the next <, trimmed of spaces:
		// itemprop="softwareVersion"> 2.1.0 </div> gives "2.1.0".
		Match match = Regex.Match( pageText, "itemprop\\s*=\\s*\"softwareVersion\"[^>]*>\\s*([^<]*?)\\s*<" );
		if( !match.Success || 0 == match.Groups[1].Value.Length )
		{
			return DefaultVersion;
		}
		return match.Groups[1].Value;
	}

	public static string GetIosStoreUrl()
	{
		return "https://itunes.apple.com/lookup?bundleId=" + AppId;
	}

	public static WWW CreateIosStoreWww( string url )
	{
		return new WWW( url );
	}

	/// <summary>
	/// iTunes lookup の JSON {"results":[{"version":"X.Y.Z"}]} からバージョンを取り出す. なければ 1.0.0.
	/// </summary>
	public static string GetIosStoreStringToVersion( string responseText )
	{
		JsonData result = _getIosResult( responseText );
		// A missing or non-string version, or a response _getIosResult cannot use, gives
		// DefaultVersion, which is not newer than any app version of 1.0.0 or above.
		if( null == result || !result.ContainsKey( "version" ) || !result["version"].IsString )
		{
			return DefaultVersion;
		}
		return (string)result["version"];
	}

	//--------------------------------------------------------------------------
	// private
	//--------------------------------------------------------------------------

	private static JsonData _getIosResult( string responseText )
	{
		try
		{
			// Malformed text makes JsonMapper throw; the catch below turns that into a null
			// result.
			JsonData json = JsonMapper.ToObject( responseText );
			if( !json.IsObject || !json.ContainsKey( "results" ) )
			{
				return null;
			}
			JsonData results = json["results"];
			if( !results.IsArray || 0 == results.Count )
			{
				return null;
			}
			return results[0];
		}
		catch( Exception e )
		{
			Debug.Log( "[ms020] checkUpdateScript ios response error : " + e.Message );
			return null;
		}
	}

	private bool _isIos()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>
	/// 前回のチェックからチェック間隔が過ぎているか.
	/// </summary>
	private bool _isCheckTime()
	{
		string lastStr = PlayerPrefs.GetString( LastUpdateCheckDateTimeKey, string.Empty );
		DateTime last;
		// A missing or unparsable saved time means a check is due.
		if( !DateTime.TryParse( lastStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out last ) )
		{
			return true;
		}
		// With the default of 24 hours, a check saved at 10:00 is due again from 10:00 the next
		// day. Both sides use the local clock and the same invariant format.
		return DateTime.Now >= last.AddHours( _checkIntervalHours );
	}

	private IEnumerator _check( bool isDisplay )
	{
		bool ios = _isIos();
		string url = ios ? GetIosStoreUrl() : GetAndroidStoreUrl();
		WWW www = ios ? CreateIosStoreWww( url ) : CreateAndroidStoreWww( url );

		yield return www;

		if( !string.IsNullOrEmpty( www.error ) )
		{
			Debug.Log( "[ms020] checkUpdateScript store error : " + www.error + " " + url );
			if( isDisplay )
			{
				// Only a display check owns _coroutine, so only it clears it. The check time is
				// not saved, so the next CheckStart tries again.
				_coroutine = null;
			}
			yield break;
		}

		string storeVersion;
		if( ios )
		{
			storeVersion = GetIosStoreStringToVersion( www.text );
			JsonData result = _getIosResult( www.text );
			// On iOS the update button opens trackViewUrl from the lookup result. When that is
			// absent, _storePageUrl stays empty and the button only closes the dialog.
			_storePageUrl = ( null != result && result.ContainsKey( "trackViewUrl" ) && result["trackViewUrl"].IsString ) ? (string)result["trackViewUrl"] : string.Empty;
		}
		else
		{
			storeVersion = GetAndroidStoreStringToVersion( www.text );
			_storePageUrl = url;
		}
		www.Dispose();

		// For store "1.10.0" and app "1.9.2", System.Version compares 10 with 9 as numbers, so the
		// store version counts as newer; a plain string comparison would not.
		bool isNewer = _isNewerVersion( storeVersion, version.bundleversion );
		Debug.Log( "[ms020] checkUpdateScript store version : " + storeVersion + " app version : " + version.bundleversion + " newer : " + isNewer );

		if( !isDisplay )
		{
			yield break;
		}

		if( isNewer )
		{
			// 表示できないとき(ゲーム中や他のメッセージ表示中)は、次のチェックで改めて出す
			if( !_isDisplayEnable || null != CtrlMsgBox.GetInstance().ActiveMsgBox )
			{
				_coroutine = null;
				yield break;
			}
			_openUpdateMessage( storeVersion );
		}

		PlayerPrefs.SetString( LastUpdateCheckDateTimeKey, DateTime.Now.ToString( DateTimeFormat, CultureInfo.InvariantCulture ) );
		PlayerPrefs.Save();
		_coroutine = null;
	}

	/// <summary>
	/// storeVersion が appVersion より新しいか. 解析できなければ false.
	/// </summary>
	private static bool _isNewerVersion( string storeVersion, string appVersion )
	{
		Version store;
		Version app;
		// Version.TryParse needs two to four numeric parts, so "2" or "1.0.0b" fails and the
		// result is false.
		if( !Version.TryParse( storeVersion, out store ) || !Version.TryParse( appVersion, out app ) )
		{
			return false;
		}
		return store > app;
	}

	private void _openUpdateMessage( string storeVersion )
	{
		Debug.Log( "[ms020] checkUpdateScript update message : " + storeVersion );

		ObjMsgBoxBase msgBox = ObjMsgBoxDefault.GetInstance().ObjMsgBoxBase;
		msgBox.SetText( string.Format( _updateMessageText, storeVersion, version.bundleversion ) );
		msgBox.SetButtonActive( 0, true );
		msgBox.SetButtonActive( 1, true );
		msgBox.SetButtonActive( 2, false );
		msgBox.SetButtonActive( 3, false );
		msgBox.SetButtonText( 0, "更新" );
		msgBox.SetButtonText( 1, "取消" );
		msgBox.SetButtonAction( 0, _buttonActionUpdate );
		msgBox.SetButtonAction( 1, _buttonActionClose );
		msgBox.Delay = 0.2f;
		ObjMsgBoxDefault.GetInstance().Open();
		_isOpen = true;
	}

	private bool _isOpenUpdateMessage()
	{
		if( !_isOpen )
		{
			return false;
		}
		ObjMsgBoxBase active = CtrlMsgBox.GetInstance().ActiveMsgBox;
		// Another message has taken the active slot; dropping the flag keeps a later
		// IsDisplayEnable = false from closing that message.
		if( active != ObjMsgBoxDefault.GetInstance().ObjMsgBoxBase )
		{
			// 他のメッセージに置き換わっている
			_isOpen = false;
			return false;
		}
		return true;
	}

	private void _buttonActionUpdate()
	{
		_isOpen = false;
		ObjMsgBoxDefault.GetInstance().Close();
		if( !string.IsNullOrEmpty( _storePageUrl ) )
		{
			Application.OpenURL( _storePageUrl );
		}
	}

	private void _buttonActionClose()
	{
		_isOpen = false;
		ObjMsgBoxDefault.GetInstance().Close();
	}
}

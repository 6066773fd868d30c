using UnityEngine;
using System;
using System.IO;

/// <summary>
/// ストレージ接続コントローラ
/// </summary>
public class CtrlStorage : MonoBehaviour
{
	#region Variables

	/// <summary> このクラスのシングルトンインスタンス. </summary>
	private static CtrlStorage _instance = null;

	/// <summary> ファイルスキーム名. </summary>
	static readonly string UriFileScheme = Uri.UriSchemeFile + Uri.SchemeDelimiter;

	/// <summary>
	/// ステータス種別.
	/// </summary>
	public enum EStatus
	{
		None,
		Running,
		Error,
		Ok,
	}

	/// <summary>
	/// Shown in the Inspector but not changed by this class; callers set it through Status.
	/// </summary>
	[SerializeField] EStatus _status;
	string	_errorMsgStr = string.Empty;

	long   _uploadSizeBytes;
	string _uploadDateTimeStr = string.Empty;

	#endregion

	#region Const Variables
    /// <summary> バックアップ用のセーブデータフォルダ名. </summary>
	const string kBackupSaveDataFolderName = "BackupSaveData/";

    /// <summary> バックアップ用のセーブデータファイル名プレフィックス. </summary>
	const string kSaveDataFileNamePrefix = "saveData";

    /// <summary> Firebase Storageのバケット名. </summary>
	string _firebaseStorageBucket = "gs://YOUR_FIREBASE_PROJECT_ID.appspot.com/";		// 自前じゃないとダメなのでセットアップが必要
	#endregion

	#region Accessor

	/// <summary>
	/// クラスの絶対性インスタンスを取得.
	/// </summary>
	/// <returns></returns>
	public static CtrlStorage GetInstance()
	{
		if (!_instance)
		{
            // Falls back to the reference held by GameSystem, but does not store it in _instance,
            // so every call repeats the lookup.
            return GameSystem.GetInstance().CtrlStorage;
		}

		return _instance;
	}

	/// <summary>
	/// 現在のステータスを取得 or 設定
	/// </summary>
	/// <value>The status.</value>
	public EStatus Status
	{
		get
		{
			return _status;
		}

		set
		{
			_status = value;
		}
	}

	/// <summary>
	/// エラーメッセージ取得
	/// </summary>
	/// <value>The error message string.</value>
	public string ErrorMsgStr
	{
		get
		{
			return _errorMsgStr;
		}
	}

	/// <summary>
	/// バックアップの際のセーブデータファイルサイズ取得
	/// </summary>
	/// <value>The size of the upload.</value>
	public long UploadSizeBytes
	{
		get
		{
			return _uploadSizeBytes;
		}
	}

	/// <summary>
	/// バックアップした日時文字列取得
	/// </summary>
	/// <value>The upload date time string.</value>
	public string UploadDateTimeStr
	{
		get
		{
			return _uploadDateTimeStr;
		}
	}

	#endregion

	#region Public

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
	}

	/// <summary>
	/// セーブデータファイルをアップロード(バックアップ)
	/// </summary>
	public void UploadBackupSaveDataFile()
	{
	}

	/// <summary>
	/// バックアップからセーブデータファイルをダウンロードして復元
	/// </summary>
	/// <param name="dateTimeStr">Date time string.</param>
	/// <param name="fileSize">File size.</param>
	public void DownloadBackupSaveDataFile( string dateTimeStr, long fileSize )
	{
	}

	#endregion
}

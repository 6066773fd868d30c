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
	/// Shown in the Inspector; the upload and the download set it, and callers may through Status.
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
            // Falls back to the reference held by GameSystem until Init stores the instance in
            // _instance.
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
		_instance = this;
		_status = EStatus.None;
		_errorMsgStr = string.Empty;
	}

	/// <summary>
	/// セーブデータファイルをアップロード(バックアップ)
	/// </summary>
	public void UploadBackupSaveDataFile()
	{
		// 呼び出し側はすぐに Status を見るので、コルーチンの前に実行中にしておく
		_status = EStatus.Running;
		_errorMsgStr = string.Empty;
		StartCoroutine(_uploadBackupSaveDataFile());
	}

	/// <summary>
	/// バックアップからセーブデータファイルをダウンロードして復元
	/// </summary>
	/// <param name="dateTimeStr">Date time string.</param>
	/// <param name="fileSize">File size.</param>
	public void DownloadBackupSaveDataFile( string dateTimeStr, long fileSize )
	{
		_status = EStatus.Running;
		_errorMsgStr = string.Empty;
		StartCoroutine(_downloadBackupSaveDataFile(dateTimeStr, fileSize));
	}

	#endregion

	#region Private

	/// <summary>
	/// バックアップファイルのURL (バケット/BackupSaveData/saveData日時)
	/// </summary>
	string _getBackupSaveDataFileUrl( string dateTimeStr )
	{
		string bucket = _firebaseStorageBucket.Substring(_firebaseStorageBucket.IndexOf(Uri.SchemeDelimiter) + Uri.SchemeDelimiter.Length);
		return "https://" + bucket + "storage/" + kBackupSaveDataFolderName + kSaveDataFileNamePrefix + Uri.EscapeDataString(dateTimeStr);
	}

	System.Collections.IEnumerator _uploadBackupSaveDataFile()
	{
		string localPath = CtrlSaveData.GetInstance().GetSaveFileFullPath();
		byte[] bytes = null;
		try
		{
			bytes = File.ReadAllBytes(localPath);
		}
		catch (Exception e)
		{
			_setError("Upload SaveData Error: " + e.Message);
			yield break;
		}

		// IDはアップロード日時、パスワードはファイルサイズ(バイト)
		string dateTimeStr = DateTime.Now.ToString("yyyyMMddHHmmss");
		string url = _getBackupSaveDataFileUrl(dateTimeStr);
		WWWForm form = new WWWForm();
		form.AddField("data", Convert.ToBase64String(bytes));
		Debug.Log("Upload SaveData Start: " + url + " (" + bytes.Length + " bytes)");
		WWW www = new WWW(url, form);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			_setError("Upload SaveData Error: " + www.error);
			yield break;
		}

		_uploadDateTimeStr = dateTimeStr;
		_uploadSizeBytes = bytes.Length;
		_status = EStatus.Ok;
		Debug.Log("Upload SaveData Success! id: " + _uploadDateTimeStr + " pass: " + _uploadSizeBytes);
	}

	System.Collections.IEnumerator _downloadBackupSaveDataFile( string dateTimeStr, long fileSize )
	{
		string url = _getBackupSaveDataFileUrl(dateTimeStr);
		Debug.Log("Download SaveData Start: " + url);
		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			_setError("Download SaveData Error: " + www.error);
			yield break;
		}
		// パスワード(ファイルサイズ)が一致しなければ復元しない
		byte[] bytes = www.bytes;
		if (bytes.Length != fileSize)
		{
			_setError("Download SaveData Error: password mismatch");
			yield break;
		}

		string localPath = CtrlSaveData.GetInstance().GetSaveFileFullPath();
		try
		{
			File.WriteAllBytes(localPath, bytes);
		}
		catch (Exception e)
		{
			_setError("Download SaveData Error: " + e.Message);
			yield break;
		}
		_status = EStatus.Ok;
		Debug.Log("Download SaveData Success! " + localPath + " (" + bytes.Length + " bytes)");
	}

	void _setError( string msg )
	{
		_errorMsgStr = msg;
		_status = EStatus.Error;
		Debug.LogWarning(msg);
	}

	#endregion
}

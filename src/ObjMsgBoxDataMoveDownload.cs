/*
 * Wraps a shared ObjMsgBoxBase for the download side of the data transfer. Open picks a message
 * from _msgTexts by EMessageIndex and shows buttons 0 and 2, which close the box and start the
 * download. It gives the hidden button 1 the quit action, shows the ID and password fields, and
 * then opens the box. Starting the download hides the fields and calls ObjModalSettingDataMove's
 * StartDownload. SetMessage replaces the text afterwards, optionally formatting one argument into
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/* *
 * データ移行のmsgbox
 * /* */
public class ObjMsgBoxDataMoveDownload : MonoBehaviour
{
	// シングルトン
	static ObjMsgBoxDataMoveDownload _instance = null;
	// メッセージボックスベースインスタンス
	[SerializeField]
	private ObjMsgBoxBase _msgBoxBase = null;
	/// <summary>
	/// The order must match the EMessageIndex values 0..3, because both Open and SetMessage index
	/// this array directly.
	/// </summary>
	[SerializeField]
    [Multiline]
	string[] _msgTexts;
	[SerializeField]
	private TMPro.TMP_InputField _idInputField;
	[SerializeField]
	private TMPro.TMP_InputField _passwordInputField;
	// インプットフィールドの親
	[SerializeField]
	private GameObject _inputFieldRoot;

	/// <summary>
	/// True from Open until this wrapper's Close; closing the base box directly leaves it set.
	/// </summary>
	private bool _active = false;

	/// <summary>
	/// シングルトンを取得する
	/// </summary>
	/// <returns></returns>
	public static ObjMsgBoxDataMoveDownload GetInstance()
	{
		if (!_instance) {
			_instance = GameSystem.GetInstance ().ObjMsgBoxDataMoveDownload;
		}
		return _instance;
	}

    /// <summary>
    /// メッセージボックス参照を取得する
    /// </summary>
    public ObjMsgBoxBase ObjMsgBoxBase
    {
        get
        {
            return _msgBoxBase;
        }
    }

	/// <summary>
	/// IDテキストを取得する
	/// </summary>
	public string IdText
	{
		get
		{
			return this._idInputField.text;
		}
	}

	/// <summary>
	/// パスワードテキストを取得する
	/// </summary>
	public string PasswordText
	{
		get
		{
			return _passwordInputField.text;
		}
	}

	/// <summary>
	/// Activeを取得する
	/// </summary>
	public bool Active
	{
		get
		{
			return _active;
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		_active = false;
		_msgBoxBase.Close();
	}

	/// <summary>
	/// データ移行メッセージボックスを開く
	/// </summary>
	public void Open(EMessageIndex msgIndex)
	{
		_active = true;

		// テキストを入れる
		this.ObjMsgBoxBase.SetText(_msgTexts[(int)msgIndex]);

		// ボタン表示
		this.ObjMsgBoxBase.SetButtonActive(0,true);
		// Button 1 is hidden but still receives the quit action, so showing it later through
		// SetButtonActive(true, 1) gives that behaviour.
		this.ObjMsgBoxBase.SetButtonActive(1,false);
		this.ObjMsgBoxBase.SetButtonActive(2,true);
		this.ObjMsgBoxBase.SetButtonAction(0, _buttonActionClose);
		this.ObjMsgBoxBase.SetButtonAction(1, _buttonActionAppRestart);
		this.ObjMsgBoxBase.SetButtonAction(2, _buttonActionStartDownload);

		// インプットフィールドをONにする
		this.SetInputFieldActive(true);

		// 開く
		this.ObjMsgBoxBase.Open();
	}

	/// <summary>
	/// The parameter order is active, then index; the index defaults to 0, the close button.
	/// </summary>
	public void SetButtonActive(bool active,int index = 0)
	{
		this.ObjMsgBoxBase.SetButtonActive(index,active);
	}

	/// <summary>
	/// インプットフィールド操作
	/// <param name="active">インプットのるのブールを入れる</param>
	/// </summary>
	public void SetInputFieldActive(bool active)
	{
		_inputFieldRoot.SetActive(active);
	}

	/// <summary>
	/// These values also serve as indexes into _msgTexts.
	/// </summary>
	public enum EMessageIndex : int
	{
		DataMoveDownloadInputInfo = 0,
		DataMoveDownloading = 1,
		DataMoveDownloadSuccess = 2,
		DataMoveeDownloadError = 3,
	}

    /// <summary>
    /// メッセージ書き換え
    /// </summary>
    /// <param name="msgIndex">Message index.</param>
    public void SetMessage(int msgIndex)
    {
        // テキストを入れる
        this.ObjMsgBoxBase.SetText (_msgTexts [msgIndex]);
    }

    /// <summary>
    /// メッセージ書き換え
    /// </summary>
    /// <param name="msgIndex">Message index.</param>
    /// <param name="arg0">第一引数</param>
    public void SetMessage( int msgIndex, string arg0 )
    {
        // 入れる
        string msg = string.Format( _msgTexts [msgIndex],arg0 );
        // テキストを入れる
        this.ObjMsgBoxBase.SetText ( msg );
    }
    
    /// <summary>
    /// 閉じる
    /// </summary>
	void _buttonActionClose()
	{
		Close();
	}


	/// <summary>
	/// アプリ再起動
	/// </summary>
	void _buttonActionAppRestart()
	{
		// Application.Quit ends the player; it has no effect in the editor.
		Application.Quit ();
	}

	/// <summary>
	/// ダウンロード開始メッセージボックスを開く
	/// </summary>
	void _buttonActionStartDownload()
	{
		// インプットフィールドをOFFにする
		this.SetInputFieldActive(false);

		// ダウンロードを始める
		ObjModalSettingDataMove.GetInstance().StartDownload();
	}

}

using UnityEngine;
using UnityEngine.UI;

/* *
 * データ移行(アップロード)のmsgbox
 * /* */
public class ObjMsgBoxDataMoveUpload : MonoBehaviour
{
	// シングルトン
	static ObjMsgBoxDataMoveUpload _instance = null;
	// メッセージボックスベースインスタンス
	[SerializeField]
	ObjMsgBoxBase _msgBoxBase = null;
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

	private bool _active = false;

	/// <summary>
	/// シングルトンを取得する
	/// </summary>
	/// <returns></returns>
	public static ObjMsgBoxDataMoveUpload GetInstance()
	{
		if (!_instance) {
			_instance = GameSystem.GetInstance ().ObjMsgBoxDataMoveUpload;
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
	/// IDテキストを書き込む
	/// </summary>
	public string IdText
	{
		set
		{
			this._idInputField.text = value;
		}
	}

	/// <summary>
	/// パスワードテキストを書き込む
	/// </summary>
	public string PasswordText
	{
		set
		{
			_passwordInputField.text = value;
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
		this.ObjMsgBoxBase.SetButtonActive(1,false);
		// Only the close button is used; buttons 1 and 2 keep any actions set by other boxes
		// sharing this base.
		this.ObjMsgBoxBase.SetButtonActive(2,false);
		this.ObjMsgBoxBase.SetButtonAction(0, _buttonActionClose);

		// インプットフィールドをOFFにする
		this.SetInputFieldActive(false);

		// 開く
		this.ObjMsgBoxBase.Open();
	}

	/// <summary>
	/// ボタンのアクティブ状態を設定する
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void SetButtonActive(bool active)
	{
		this.ObjMsgBoxBase.SetButtonActive(0,active);
	}

	/// <summary>
	/// インプットフィールド操作
	/// <param name="active">インプットのるのブールを入れる</param>
	/// </summary>
	public void SetInputFieldActive(bool active)
	{
		_inputFieldRoot.SetActive(active);
	}

	public enum EMessageIndex : int
	{
		DataMoveUploading = 0,
		DataMoveUploadSuccess = 1,
		DataMoveeUploadError = 2,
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
}

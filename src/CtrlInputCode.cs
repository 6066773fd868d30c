using UnityEngine;

// デバッグコード管理クラス
public class CtrlInputCode : MonoBehaviour
{
    private static CtrlInputCode _instance	= null;

    // デバック設定構造体
    public struct CodeRecord{
        public long		code;
        public string	type;
        public long		countLimit;
    }

    private CodeRecord[] _codeRecordArray;

    // デバッグ設定のDataBase名。
    private const string kDataBaseName = "InputCode";

    /// <summary>
    ///  状態
    /// </summary>
    public enum EStatus
    {
        None,				//!< なし
        Running,			//!< 実行中
        Error,				//!< エラー
        InvalidCode,		//!< 無効なデバッグコード
        EditWordMasterRate,	//!< 単語別レベルを強制編集できるようになった
		PurchaseAllInPack,	//!< 商品名(残りの単語をすべて購入)が表示できるようになった
        FpsDisplay,			//!< FPSを表示
		SwitchBloom,		//!< ブルーム演出の切り替えを有効
		SubscriptionEnable,	//!< サブスクリプションのボタンを表示
    }
    [SerializeField] private EStatus        _status;

    /// <summary>
    /// -1 means no code has been entered.
    /// </summary>
    private long _inputCode = -1L;

	public static CtrlInputCode GetInstance()
	{
		// Falls back to the reference held by GameSystem when no instance has been set here.
		if( !_instance ){
			return GameSystem.GetInstance().CtrlInputCode;
		}
		return _instance;
	}

    public CodeRecord[] CodeRecordArray{
        get{ return _codeRecordArray; }
    }

    public EStatus Status{
        get { return _status; }
        set { _status = value; }
    }

	// Use this for initialization
	public void Init(){
	}

    /// <summary>
    /// Always reports true.
    /// </summary>
    public bool IsInitializeFirebase(){
        return true;
    }

    // コードの入力
    public void CheckInputCode( long code ){
    }
}

/*
 * Checks a numeric debug code against a remote database record and, if the record is accepted,
 * sets Status to the feature it names. CheckInputCode sets Status to Running and starts a
 * coroutine that fetches the record and checks its type and remaining count. The coroutine then
 * writes the count back reduced by one, and only after that reports the type, so callers poll
 * Status for the result. GetInstance depends on Init having been called, or on GameSystem holding
 * the component.
 */
using UnityEngine;
using System.Collections;

// デバッグコード管理クラス
public class CtrlInputCode : MonoBehaviour
{
    private static CtrlInputCode _instance	= null;

    // デバック設定構造体
    public struct CodeRecord{
        /// <summary>
        /// Fields match the record's JSON as read by JsonUtility; a missing type stays null and a
        /// missing countLimit stays 0.
        /// </summary>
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

    private long _inputCode = -1L;

	public static CtrlInputCode GetInstance()
	{
		// Falls back to the reference held by GameSystem until Init sets the instance.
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
		_instance = this;
		_status = EStatus.None;
	}

    public bool IsInitializeFirebase(){
        return true;
    }

    // コードの入力
    public void CheckInputCode( long code ){
        // 呼び出し側はすぐに Status を見るので、コルーチンの前に実行中にしておく
        _status = EStatus.Running;
        _inputCode = code;
        StartCoroutine( _checkInputCode( code ) );
    }

    // データベースのレコードのURL
    private string _getCodeRecordUrl( long code ){
        // The record sits under the InputCode node, keyed by the code's decimal text.
        return CtrlRankingBackend.FirebaseDatabaseUrl + kDataBaseName + "/" + code.ToString();
    }

    private IEnumerator _checkInputCode( long code ){
        string url = _getCodeRecordUrl( code );
        Debug.Log( "CheckInputCode Start: " + url );
        WWW www = new WWW( url );
        yield return www;

        // レコードが無いコードは無効
        if( !string.IsNullOrEmpty( www.error ) ){
            // An error text that starts with "404" means the code has no record; any other error
            // is reported as Error.
            _status = www.error.StartsWith( "404" ) ? EStatus.InvalidCode : EStatus.Error;
            Debug.Log( "CheckInputCode : " + _status + " " + www.error );
            yield break;
        }

        CodeRecord record;
        try {
            record = JsonUtility.FromJson<CodeRecord>( www.text );
        } catch( System.Exception e ){
            _status = EStatus.Error;
            Debug.Log( "CheckInputCode : Error " + e.Message );
            yield break;
        }

        // 結果として使える種別(InvalidCode より後)のみ。使用回数の上限に達したコードは無効
        EStatus type = EStatus.InvalidCode;
        // The type string must match an enum member name exactly, including case; anything else
        // counts as InvalidCode.
        if( System.Enum.IsDefined( typeof( EStatus ), record.type ?? "" ) ){
            type = (EStatus)System.Enum.Parse( typeof( EStatus ), record.type );
        }
        // Members up to InvalidCode cannot be granted by a record, so only EditWordMasterRate and
        // the members after it pass. For example, "FpsDisplay" with countLimit 1 passes and writes
        // back 0, after which the same code is rejected.
        if( type <= EStatus.InvalidCode || record.countLimit <= 0 ){
            _status = EStatus.InvalidCode;
            Debug.Log( "CheckInputCode : InvalidCode type:" + record.type + " countLimit:" + record.countLimit );
            yield break;
        }

        // 使用回数を1つ減らしてデータベースに書き戻す
        WWWForm form = new WWWForm();
        form.AddField( "countLimit", ( record.countLimit - 1 ).ToString() );
        // Passing a form makes this a POST to the same record URL.
        WWW wwwUpdate = new WWW( url, form );
        yield return wwwUpdate;
        if( !string.IsNullOrEmpty( wwwUpdate.error ) ){
            _status = EStatus.Error;
            Debug.Log( "CheckInputCode : Error " + wwwUpdate.error );
            yield break;
        }

        // Status takes the granted type only after the write-back has succeeded.
        _status = type;
        Debug.Log( "CheckInputCode : " + _status + " countLimit:" + ( record.countLimit - 1 ) );
        // 単語リストで習得度を編集できるようにする(デバッグパネルと同じ)
        if( EStatus.EditWordMasterRate == type ){
            ObjMenuViewUnits.GetInstance().EditWordMasterRate = true;
        }
    }
}

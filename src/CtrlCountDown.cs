using UnityEngine;
using Exploder;

/// <summary>
/// カウントダウン管理
/// </summary>
public class CtrlCountDown : MonoBehaviour {

	//--------------------
	// prop
	//--------------------
	// インスタンス
	static CtrlCountDown _instance = null;
	/// <summary>
	/// Cached lookup of the component on the "GameSystem" object.
	/// </summary>
	public static CtrlCountDown GetInstance()
	{
		if( !_instance )
		{
			_instance = GameObject.Find( "GameSystem" ).GetComponent<CtrlCountDown>();
		}
		return _instance;
	}

	// シリアライズフィールド
	// １ゲームの制限時間(秒)
	[SerializeField]
	[Header("１ゲームの制限時間")]
	int _gameTimeSecondMax = 60;
	/// <summary>
	/// Settable at runtime, which replaces the inspector value.
	/// </summary>
	public int GameTimeSecondMax{ get{ return _gameTimeSecondMax; } set{_gameTimeSecondMax = value;} }
	// カウントダウン時間(秒)
	[SerializeField]
	[Header("カウントダウン時間")]
	float _countDownDelayMax = 3.0f;

	// ゲームの残り時間(秒)
	float _gameTimeSec;
	// 経過時間チェック用
	float _gameTimePrevSec;
	// カウントダウン有効フラグ
	bool _countDownEnable;
	public bool CountDownEnable{ get{ return _countDownEnable; } }
	// カウントダウン経過時間
	float _countDownDelay;



	// ゲーム残り時間終了状態か
	bool _remainingCountDown;

	//--------------------
	// system
	//--------------------
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
}

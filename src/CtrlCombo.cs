/*
 * Tracks the player's combo chain. Update adds scaled frame time to a counter. UpdateCombo
 * compares that counter with a grace window that grows with the character count and scales with
 * CtrlWordSpeed's current speed, then either raises the level or restarts it at 0, and zeroes the
 * counter. The level is -1 after Reset and is capped at ComboLevelMax; it picks the particle rate
 * and decides whether slow motion is skipped.
 */
using UnityEngine;
using Exploder;

/// <summary>
/// コンボ管理
/// </summary>
public class CtrlCombo : MonoBehaviour {

	//--------------------
	// prop
	//--------------------
	// インスタンス
	static CtrlCombo _instance = null;
	/// <summary>
	/// Finds the component on the object named GameSystem on first use and caches it; Unity's
	/// overloaded bool test repeats the lookup once the cached component is destroyed.
	/// </summary>
	public static CtrlCombo GetInstance()
	{
		if( !_instance )
		{
			_instance = GameObject.Find( "GameSystem" ).GetComponent<CtrlCombo>();
		}
		return _instance;
	}

	// シリアライズフィールド
	// コンボ数に応じたパーティクル出力数割合
	[SerializeField]
	[Header("コンボ数に応じたパーティクル出力数割合")]
	float[] _comboNumPerParticleNumArray;
	// 最大コンボ数
	[SerializeField]
	[Header("最大コンボ数")]
	int _comboLevelMax = 10;
	// 連鎖受付有効間隔
	[SerializeField]
	[Header("連鎖受付有効間隔(秒)")]
	float _borderCountTime = 1.0f;
	// 1文字数毎に増える連鎖受付増分
	[SerializeField]
	[Header("1文字数毎に増える連鎖受付増分(秒)")]
	public float _borderCountTimeAddCharNum = 0.5f;
	// スローモーションしなくなるコンボ数のしきい値
	[SerializeField]
	[Header("スローモーションしなくなるコンボ数のしきい値")]
	int _slowMotionDisableComboNum = 8;

	// プロパティフィールド
	// 最大コンボ数
	public static int ComboLevelMax{ get{ return GetInstance()._comboLevelMax; } }

	// コンボレベル
	int _comboLevel = -1;
	public int ComboLevel{ get{ return _comboLevel; } }

	// カウントタイム(秒)
	float _countTime;
	public float CountTime{ get{ return _countTime; } set{ _countTime = value; } }

	//--------------------
	// public
	//--------------------
	// リセット
	public void Reset()
	{
		// カウントタイムをリセット
		_countTime = 0.0f;

		// コンボレベルをリセット
		_comboLevel = -1;

		// コンボUIクリア
		CtrlGameUi.GetInstance().ResetCombo();

	}

	// コンボの猶予時間を取得
	public float GetComboBorderTime( int alphabetCharNum )
	{
		float resultBorderTime = 0.0f;
		if( alphabetCharNum == 0 )
		{
			resultBorderTime = _borderCountTime * CtrlWordSpeed.GetInstance().CurrentSpeed();
		}
		else
		{
			// With the defaults and 3 characters this is 1.0 + 0.5 * 3 = 2.5 seconds, then
			// multiplied by the current word speed.
			resultBorderTime = _borderCountTime + _borderCountTimeAddCharNum*alphabetCharNum;
			resultBorderTime *= CtrlWordSpeed.GetInstance().CurrentSpeed();
		}

		return resultBorderTime;
	}

	// コンボの猶予時間 * 割合を取得
	public float GetComboBorderTimeRate( int alphabetCharNum )
	{
		float rateBorderTime = 1.0f;
		if( 0 < alphabetCharNum )
		{
			// The speed factor cancels out, so 3 characters give 2.5 / 1.0 = 2.5 with the defaults
			// at any speed; zero or negative counts give 1.0.
			rateBorderTime = GetComboBorderTime(alphabetCharNum) / GetComboBorderTime(0);
		}

		return rateBorderTime;
	}

	// コンボの猶予時間内チェック
	public bool CheckCombo( int alphabetCharNum )
	{
		float borderTime = GetComboBorderTime(alphabetCharNum);
		if( _countTime <= borderTime ){ return true; }

		return false;
	}

	// コンボを更新(猶予時間内なら加算・猶予時間外はクリア)
	public int UpdateCombo( int alphabetCharNum )
	{
		if( CheckCombo(alphabetCharNum) )
		{
			// An in-window hit after Reset moves -1 to 0, and a miss also lands on 0, so a chain
			// begins at level 0 either way.
			_comboLevel ++;
			if( ComboLevelMax <= _comboLevel )
			{ _comboLevel = ComboLevelMax; }
		}
		else
		{
			_comboLevel = 0;
		}

		_countTime = 0.0f;

		return _comboLevel;
	}

	// パーティクル出力数割合を取得
	public float GetParticleNumRate()
	{
		// The array needs ComboLevelMax+1 entries. At level -1, right after Reset, the first entry
		// is read.
		return _comboNumPerParticleNumArray[ System.Math.Max( 0, _comboLevel ) ];
	}

	//--------------------
	// system
	//--------------------
	// Use this for initialization
	void Start () {
		Reset();
	}

	// Update is called once per frame
	void Update () {
		// Time.deltaTime is scaled, so while time is slowed a combo window lasts longer in real
		// time.
		_countTime += Time.deltaTime;
	}

	// スローモーションするかどうか
	public bool IsComboLevelDisableSlowMotion()
	{
		if( ComboLevel >= _slowMotionDisableComboNum )
		{
			return true;
		}
		return false;
	}
}

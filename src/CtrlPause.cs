using UnityEngine;

/// <summary>
/// ゲーム中のポーズ状態.
/// Time.timeScale は変えない(ポーズ画面の WaitForSeconds やフェードが止まってしまうため)。
/// ポーズ中は各処理が Pausing を見て止まる. 残り時間のカウントダウンはここで止める.
/// </summary>
public class CtrlPause : MonoBehaviour
{
	private static CtrlPause _instance = null;
	private static GameObject _root = null;

	private bool _pausing = false;
	// ポーズで止めたタイマー(再開時に戻す)
	private CtrlTimer _stoppedTimer = null;

	public static CtrlPause GetInstance()
	{
		if( !_instance )
		{
			GameObject gameSystem = GameObject.Find( "GameSystem" );
			_instance = gameSystem.GetComponent<CtrlPause>();
			if( !_instance )
			{
				_instance = gameSystem.AddComponent<CtrlPause>();
			}
		}
		return _instance;
	}

	/// <summary>
	/// UIのルートオブジェクト("Root").
	/// </summary>
	public static GameObject Root()
	{
		if( !_root )
		{
			_root = GameObject.Find( "Root" );
		}
		return _root;
	}

	public bool Pausing
	{
		get { return _pausing; }
		set
		{
			if( _pausing == value )
			{
				return;
			}
			_pausing = value;
			Debug.Log( "[CtrlPause] Pausing : " + _pausing );

			if( _pausing )
			{
				// 残り時間を止める
				CtrlTimer timer = CtrlTimer.GetInstance();
				if( timer && timer.enabled )
				{
					timer.enabled = false;
					_stoppedTimer = timer;
				}
			}
			else
			{
				if( _stoppedTimer )
				{
					_stoppedTimer.enabled = true;
				}
				_stoppedTimer = null;
			}
		}
	}

	private void Awake()
	{
		if( !_instance )
		{
			_instance = this;
		}
	}
}

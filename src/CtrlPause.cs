using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// ゲーム中のポーズ状態.
/// Time.timeScale は変えない(ポーズ画面の WaitForSeconds やフェードが止まってしまうため)。
/// ポーズ中は各処理が Pausing を見て止まる. 残り時間のカウントダウンと単語の移動(DOTween)はここで止める.
/// </summary>
public class CtrlPause : MonoBehaviour
{
	private static CtrlPause _instance = null;
	private static GameObject _root = null;

	private bool _pausing = false;
	// ポーズで止めたタイマー(再開時に戻す)
	private CtrlTimer _stoppedTimer = null;
	// ポーズで移動を止めた単語(再開時にその移動だけ戻す)
	private List<Transform> _stoppedWords = new List<Transform>();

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
				// 単語の移動を止める(ポーズ画面のフェードは止めない)
				GameObject game = GameSystem.GetInstance().CtrlGame;
				_stopWords( game.GetComponentsInChildren<ObjWordEn>( false ) );
				_stopWords( game.GetComponentsInChildren<ObjWordJp>( false ) );
			}
			else
			{
				if( _stoppedTimer )
				{
					_stoppedTimer.enabled = true;
				}
				_stoppedTimer = null;
				foreach( Transform word in _stoppedWords )
				{
					DOTween.Play( word );
				}
				_stoppedWords.Clear();
			}
		}
	}

	private void _stopWords( Component[] words )
	{
		foreach( Component word in words )
		{
			if( 0 < DOTween.Pause( word.transform ) )
			{
				_stoppedWords.Add( word.transform );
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

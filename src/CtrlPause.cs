/*
 * The Pausing setter is the only switch. Pausing records every behaviour it disables and every
 * tween it pauses in two lists. Resuming re-enables and replays only what those lists hold, then
 * empties them. GetInstance finds or adds the component on the GameSystem object, and Awake lets
 * an instance already in the scene claim the slot first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// ゲーム中のポーズ状態.
/// Time.timeScale は変えない(ポーズ画面の WaitForSeconds やフェードが止まってしまうため)。
/// ポーズ中は各処理が Pausing を見て止まる. ここでは残り時間とコンボの猶予、出題と単語の処理
/// (無効にすると OnDisable がコルーチンを止め、OnEnable が再開する)、その時に動いている DOTween を止める.
/// ポーズ画面のフェードと待ちはその後に始まるので止まらない.
/// </summary>
public class CtrlPause : MonoBehaviour
{
	private static CtrlPause _instance = null;
	private static GameObject _root = null;

	private bool _pausing = false;
	// ポーズで無効にした処理(再開時に有効へ戻す)
	private List<Behaviour> _stoppedBehaviours = new List<Behaviour>();
	// ポーズで止めた動き(再開時にその動きだけ戻す)
	private List<Tween> _stoppedTweens = new List<Tween>();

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
			// Setting the current value again returns here, so only real transitions touch the two
			// lists.
			if( _pausing == value )
			{
				return;
			}
			_pausing = value;
			Debug.Log( "[CtrlPause] Pausing : " + _pausing );

			if( _pausing )
			{
				_stop( CtrlTimer.GetInstance() );
				_stop( CtrlCombo.GetInstance() );
				GameObject game = GameSystem.GetInstance().CtrlGame;
				// Passing false skips inactive children, so words on hidden objects are neither
				// disabled nor re-enabled later.
				_stop( game.GetComponentsInChildren<CtrlInputArea>( false ) );
				_stop( game.GetComponentsInChildren<ObjWordEn>( false ) );
				_stop( game.GetComponentsInChildren<ObjWordJp>( false ) );
				// The result is null when nothing plays, hence the check.
				List<Tween> playing = DOTween.PlayingTweens();
				if( null != playing )
				{
					foreach( Tween tween in playing )
					{
						_stoppedTweens.Add( tween.Pause() );
					}
				}
			}
			else
			{
				foreach( Behaviour behaviour in _stoppedBehaviours )
				{
					// A behaviour destroyed during the pause fails this Unity null check and is
					// skipped.
					if( behaviour )
					{
						behaviour.enabled = true;
					}
				}
				_stoppedBehaviours.Clear();
				foreach( Tween tween in _stoppedTweens )
				{
					// A tween killed while paused is no longer active and is not played again.
					if( tween.IsActive() )
					{
						tween.Play();
					}
				}
				_stoppedTweens.Clear();
			}
		}
	}

	private void _stop( params Behaviour[] behaviours )
	{
		foreach( Behaviour behaviour in behaviours )
		{
			// Behaviours that were already disabled are not recorded, so resuming leaves them
			// disabled.
			if( behaviour && behaviour.enabled )
			{
				behaviour.enabled = false;
				_stoppedBehaviours.Add( behaviour );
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

/*
 * Runs the menu screens as a singleton: it switches between menus, the game and back again, keeps
 * a stack of earlier menus for the back key, and spawns particles where the screen is tapped.
 * ChangeMenu, ChangeMenuToGame and ChangeGameToMenu each start one coroutine, and _coroutine stays
 * set until that coroutine finishes. While it is set, ChangeMenu and ChangeMenuToGame return
 * without doing anything. ResetMenuStack must run before the stack is used, because it creates the
 * stack. _isOrderBlur is set from outside and read and cleared by each transition coroutine. The
 * remaining methods start DOTween entry animations and find buttons, scrollers and highlights in
 * the child hierarchy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using UnityEngine.EventSystems;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using ParticlePlayground;

/*
 * メニュー関連の管理
 */
public class CtrlMenu : MonoBehaviour
{
	/*
	 * 状態更新要求
	 */
	// move系
	ObjMenuBase _changeOldMenu;	// 画面を切り替える前のメニュー
	/// <summary>
	/// _changeOldMenu is closed and _changeNewMenu is opened by the transition coroutines; the back
	/// key also reads _changeNewMenu to tell whether the title is showing.
	/// </summary>
	ObjMenuBase _changeNewMenu;	// 画面を切り替えた後のメニュー

	// prev系
	System.Collections.Stack _oldMenuStack;	// 画面を切り替える前のメニュースタック
	ObjMenuBase _swapBackMenu;	// 戻り先のメニュー

	/*
	 * ボタンクリック時のパーティクル
	 */
	[SerializeField] private float _uGuiScaleAnimationStartScale;
	[SerializeField][Header("画面タップパーティクル")] PlaygroundParticlesC _particle;
	[SerializeField][Header("画面タップパーティクル(子)")] PlaygroundParticlesC _particleChild;
	[SerializeField][Header("画面タップ大パーティクル")] PlaygroundParticlesC _particleBig;
	[SerializeField][Header("画面タップ大パーティクル(子)")] PlaygroundParticlesC _particleBigChild;

	/// <summary>
	/// These hold the particle counts from the inspector, cached in Start. Update and
	/// SetGameStartButtonEffect write scaled counts back into the components, so the scaling must
	/// start from these saved values or it would compound.
	/// </summary>
	int _particleCount = 0;
	int _particleChildCount = 0;
	int _particleBigCount = 0;
	int _particleBigChildCount = 0;

	/*
	 * Do Tween
	 */
	[SerializeField] private float _uGuiFadeMoveValue = 10.0f;		// フェード時の移動量
	[SerializeField] private float _uGuiFadeMoveDuration = 0.3f;	// フェード時の移動にかける秒数
	[SerializeField] private Ease _uGuiFadeEaseType = Ease.InOutCirc;	// 使用するトゥイーン方法

	[SerializeField] private float _uGuiScrollAnimStartY = 500.0f;	// スクロールアニメーションの開始Y座標
	[SerializeField] private float _uGuiScrollAnimDuration = 0.3f;	// スクロールアニメーションにかける秒数
	[SerializeField] private float _uGuiScrollAnimDelay = 0.5f;		// スクロールアニメーションの開始時間
	[SerializeField] private Ease _uGuiScrollAnimEaseType = Ease.InOutCirc;	// 使用するトゥイーン方法

	[SerializeField] private float _uGuiScaleAnimationDuration = 1f;			// Scalerアニメーションにかける秒数
	[SerializeField] private float _uGuiScaleAnimationStartDelay = 1f;			// Scalerアニメーションの開始時間
	[SerializeField] private float _uGuiScaleAnimationAddDelay = 0.1f;			// Scalerアニメーションの開始時間の追加時間
	[SerializeField] private Ease _uGuiScaleAnimationEaseType = Ease.OutBack;	// 使用するトゥイーン方法

	// ゲーム開始前のブラー有効時間
	[SerializeField][Header("ゲーム開始前のブラー有効時間")] float _menuToGameRadialBlurDuration = 1f;

	// ボタンのヒットチェックをするときに使う避難場所
	List<RaycastResult> _raycastResults = new List<RaycastResult>();

	// 画面切り替えを同時に行うのをを防止するためのコルーチン発行中フラグ
	IEnumerator _coroutine = null;
	/// <summary>
	/// This flag is consumed once: each transition coroutine starts the radial blur only if it is
	/// true and then resets it to false.
	/// </summary>
	bool _isOrderBlur = false;

	// アクセサ関連
	public ObjMenuBase OldMenu
	{
		get
		{
			return _changeOldMenu;
		}
	}

	public ObjMenuBase NewMenu
	{
		get
		{
			return _changeNewMenu;
		}
		set
		{
			_changeNewMenu = value;
		}
	}

	public ObjMenuBase SwapBackMenu
	{
		set
		{
			_swapBackMenu = value;
		}
	}

	public bool IsOrderBlur
	{
		get
		{
			return _isOrderBlur;
		}
		set
		{
			_isOrderBlur = value;
		}
	}

	// シングルトンインスタンスアクセサ
	static private CtrlMenu _instance = null;
	/// <summary>
	/// The instance is found by the GameObject name "CtrlMenu" and cached. The Unity bool check
	/// also treats a destroyed instance as missing, so the lookup runs again.
	/// </summary>
	static public CtrlMenu GetInstance()
	{
		if (!_instance)
		{
			_instance = GameObject.Find("CtrlMenu").GetComponent<CtrlMenu>();
		 }
		return _instance;
	}

	// Use this for initialization
	void Start()
	{
		// The check on zero makes the caching run only once. A count of zero in the inspector
		// would let it run again.
		if (0 == _particleCount)
		{
			// Worked example: a cached count of 100 with VisualLevelParticleCountRate 0.5 emits
			// (int)50 particles; the cast truncates, so 0.55 gives 55 and 0.333 gives 33.
			_particleCount = _particle.particleCount;
			_particleChildCount = _particleChild.particleCount;
			_particleBigCount = _particleBig.particleCount;
			_particleBigChildCount = _particleBigChild.particleCount;
		}
	}

	// Update is called once per frame
	void Update()
	{
		/*
		 * 戻るキーの処理
		 */
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			_processBackKey();
		}

		/*
		 * 入力を受けるとパーティクル演出
		 */
		if (Input.GetMouseButtonDown(0)
		 && GameSystem.GetInstance().CanvasBg.activeSelf	// メニューが用意できてなかったらパーティクルも発生させない
		 && null == CtrlModal.GetInstance().ActiveModal)	// モーダルが開いているときは何もしない
		{
			// パーティクル抑制判定
			if (!_checkEnableTapParticle(Input.mousePosition))
			{
				return;
			}

			// タップした位置にパーティクルを発生させる
			Vector3 particlePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0f, 0f, 10f));
			// Adding 10 to z places the world point 10 units in front of the camera, so the
			// particle lands under the finger.
			_particle.transform.position = particlePosition;
			_particle.particleCount = (int)(_particleCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate);
			_particleChild.particleCount = (int)(_particleChildCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate);
			_particle.Emit(true);
			_particleChild.Emit(true);
		}
	}

	/*
	 * ゲームスタートボタンを押したときのパーテクル
	 */
	public void SetGameStartButtonEffect()
	{
		// Like a tap, the big effect is scaled by the visual level, but it only appears when its
		// GameObject is activated. ClearGameStartButtonEffect deactivates it again when the game
		// ends.
		_particleBig.particleCount = (int)(_particleBigCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate);
		_particleBigChild.particleCount = (int)(_particleBigChildCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate);
		_particleBig.gameObject.SetActive(true);
	}
	public void ClearGameStartButtonEffect()
	{
		_particleBig.gameObject.SetActive(false);
	}

	/*
	 * 戻るキーを押したときの処理
	 */
	public void ProcessBackKey() { _processBackKey(); }
	private void _processBackKey()
	{
		// A message box takes the back key first; the screen-color purchase box closes itself
		// directly because it has no close button. Otherwise the title screen logs out, and any
		// other menu acts as if the navigation's back button was pressed. Any exception is only
		// logged, so a back key press never stops Update.
		try
		{
			// msgBox表示中の場合は何もできないようにする
			if (CtrlMsgBox.GetInstance().ActiveMsgBox)
			{
				// 画面の色指定は閉じるボタンは使用しないので処理を分ける
				if (ObjMsgBoxPurchaseScreenColor.GetInstance().isOpen)
				{
					ObjMsgBoxPurchaseScreenColor.GetInstance().Close();
					return;
				}

				CtrlMsgBox.GetInstance().ActiveMsgBox.CloseFromBackKey();
				return;
			}
			/*
			 * 戻るキーで戻るとアプリが終了するのでタイトルは別の処理
			 */
			if (typeof(ObjMenuTitle) == _changeNewMenu.GetType())
			{
				// ログアウト
				CtrlTTS.GetInstance().Android_Logout();
			}
			else
			{
				// 画面が戻るなら戻るボタンを押したことにして処理を流す
				ObjMenuNavigation.GetInstance().MoveMenuOrBack();
			}
		}
		catch (System.Exception e)
		{
			Debug.Log("ERROR : _processBackKey :" + e);
		}
	}

	/*
	 * ゲーム終了
		*/
	public void GameExit()
	{
		ObjMsgBoxDefault.GetInstance().OpenAppQuit();
	}

	/*
	 * メニュースタックのオブジェクトをポップする
	 */
	public ObjMenuBase PopMenuObj()
	{
		Debug.Log("count : " + _oldMenuStack.Count);
		// Stack.Pop throws InvalidOperationException on an empty stack, and the stack is null
		// until ResetMenuStack has run.
		ObjMenuBase oldMenu = (ObjMenuBase)_oldMenuStack.Pop();
		Debug.Log("count : " + _oldMenuStack.Count);
		return oldMenu;
	}

	public string CreateMenuStacksString()
	{
		// The stack is enumerated from top to bottom. With NewMenu A and a stack holding B on top
		// of the title T, the result looks like " A / B / T", where A comes from ToString and the
		// others from name.
		string stringOfMenu = " " + this.NewMenu.ToString();
		foreach (ObjMenuBase menu in _oldMenuStack)
		{
			stringOfMenu += " / " + menu.name;
		}

		return stringOfMenu;
	}

	/// <summary>
	/// With no argument the title menu is used. It becomes the only stack entry and also the
	/// current menu, so a later back press returns to it.
	/// </summary>
	public void ResetMenuStack(ObjMenuBase defaultMenu = null)
	{
		// 生成
		if (null == _oldMenuStack)
		{
			// The stack is created lazily here, which is why this method must run before
			// PopMenuObj or any push.
			_oldMenuStack = new System.Collections.Stack();
		}

		// もどすタイトルをスタックに積み前の画面をタイトルとしてセットする
		_oldMenuStack.Clear();
		if (null == defaultMenu)
		{
			defaultMenu = GameSystem.GetInstance().ObjMenuTitle;
		}
		_oldMenuStack.Push(defaultMenu);
		_changeNewMenu = defaultMenu;
	}


	/*
	 * 新規の画面と以前の画面を管理しているオブジェクトを更新する
	 */
	private void _updateOldNewMenu(ObjMenuBase oldMenu, ObjMenuBase newMenu, bool push)
	{
		// スイッチオフ時にスタックに戻って押すオブジェクトがセットされている場合はそれを使用する
		if (push)
		{
			// When push is set, a pending _swapBackMenu replaces oldMenu as the back target. It is
			// one-shot and is cleared after use, so the next push uses oldMenu again. Calls with
			// prev true leave the stack untouched.
			if (null != _swapBackMenu)
			{
				_oldMenuStack.Push(_swapBackMenu);
				_swapBackMenu = null;
			}
			else
			{
				_oldMenuStack.Push(oldMenu);
			}
		}

		// 表示、非表示画面を保存しておく
		_changeOldMenu = oldMenu;
		_changeNewMenu = newMenu;
	}


	/*
	 * メニュー状態へ
	 *	ObjMenuBase	oldMenu	現在表示している画面
	 *	ObjMenuBase	newMenu	次に表示する画面
	 *	bool	prev	trueなら前の画面へ戻る（スタックに積まない）
	 */
	public void ChangeMenu(ObjMenuBase oldMenu, ObjMenuBase newMenu, bool prev = false)
	{
		// ゲームへ遷移中は処理させない
		if (null != _coroutine) return;

		// 画面を更新しておく
		_updateOldNewMenu(oldMenu, newMenu, !prev);

		// 画面遷移を開始する
		_coroutine = _changeMenu();
		// The stack and old/new menus are updated before the coroutine starts, so they already
		// point at the target while the break-screen effect is still running.
		StartCoroutine(_coroutine);

		/*
		 * 音を鳴らす
		 */
		if (prev || typeof(ObjMenuTitle) == newMenu.GetType())
		{
			// Going back, or going to the title, plays the reverse sound. The moon animation is
			// cleared for every menu except the title and the mode select screen.
			CtrlSound.GetInstance().PlayPrevBreakScreen();
		}
		else
		{
			CtrlSound.GetInstance().PlayBreakScreen();
		}

		/*
		 * 月の配置を調整する
		 */
		if ("ObjMenuTitle" != newMenu.gameObject.name &&
		 "ObjMenuSelectMode" != newMenu.gameObject.name)
		{
			ObjMoon.GetInstance().ClearAnimation();
		}
	}

	/// <summary>
	/// Order of a menu switch: wait for loading with the indicator shown, start the fader or the
	/// screen break, wait for the break to finish, close and hide the old menu, then show and open
	/// the new one. Clearing _coroutine at the end lets the next ChangeMenu through.
	/// </summary>
	private IEnumerator _changeMenu()
	{
		ObjLoadingIndicator indicator = GameSystem.GetInstance().ObjLoadingIndicator;
		// The indicator is set active again on every frame of the wait; when loading has already
		// finished, the loop body never runs.
		while (!GameSystem.GetInstance().IsLoadFinish)
		{
			indicator.SetActive(true);
			yield return null;
		}

		// ロード表示を無効化しておく
		indicator.SetActive(false);
		yield return null;

		/*
		 * 画面遷移を開始する
		 */
		if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
		{
			CtrlCanvasSimpleVisualLevelFader.GetInstance().StartFader(true);
		}
		else
		{
			CtrlExploder.GetInstance().OrderBreakScreen(true);
		}
		System.GC.Collect();
		yield return null;
		// This waits on CtrlExploder even in simple visual level, where the fader is used instead;
		// the loop then ends as soon as the exploder reports it is idle.
		while (CtrlExploder.GetInstance().IsBreakScreenProcess)
		{
			yield return null;
		}

		if (_isOrderBlur)
		{
			CtrlOffScreen.GetInstance().StartRadialBlur();
		}
		yield return null;

		// 表示画面
		_changeOldMenu.Close();
		_changeOldMenu.gameObject.SetActive(false);
		// The old menu stays hidden for five frames before the new menu is activated.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		// The new menu is activated one frame before Open is called.
		_changeNewMenu.gameObject.SetActive(true);
		yield return null;
		_changeNewMenu.Open();

		if (_isOrderBlur)
		{
			CtrlOffScreen.GetInstance().EndRadialBlur();
		}
		// The flag is cleared whether or not a blur was started, so the next transition does not
		// blur unless it is requested again.
		_isOrderBlur = false;

		// 遷移完了
		_coroutine = null;
	}

	/*
	 * ゲーム状態へ
	 */
	public void ChangeMenuToGame(ObjMenuBase oldMenu)
	{
		// 処理させない
		if (null != _coroutine) return;

		// 画面を更新しておく
		_changeOldMenu = oldMenu;

		/*
		 * ゲーム画面の演出
		 * ObjGameEffect相当
		 */
		checkUpdateScript.GetInstance().IsDisplayEnable = false;			// 背景を消す
		// The menu stack is left as it is; only _changeOldMenu is set, and only so the coroutine
		// can close that menu.
		ObjMoon.GetInstance().InGameAnimation();							// 月をずらしておく
		ObjMoon.GetInstance().StartBigMoonRiseAnimation();

		// 画面遷移を開始する
		GameSystem.GetInstance().CanvasBg.SetActive(false);
		// The background canvas is turned off before the coroutine starts, and Update checks it,
		// so taps make no particles during the switch.
		_coroutine = _changeMenuToGame();
		StartCoroutine(_coroutine);
	}

	/// <summary>
	/// Builds the game step by step, one frame apart: break the screen, wait for both loads, close
	/// the old menu, load the stage data for the mode, show the game, then start the timer, scores
	/// and both input areas. isModeWriting is read at the start and used for the data and timer
	/// branches.
	/// </summary>
	private IEnumerator _changeMenuToGame()
	{
		// この段階でモードを知っておく
		bool isModeWriting	= GameSystem.GetInstance().IsModeWriting();

		/*
		 * 画面遷移を開始する
		 */
		if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
		{
			CtrlCanvasSimpleVisualLevelFader.GetInstance().StartFader(false);
		}
		else
		{
			CtrlExploder.GetInstance().OrderBreakScreen(true);
		}
		CtrlSound.GetInstance().PlayBreakScreenForStart();
		yield return null;
		System.GC.Collect();
		yield return null;
		// Both the general load and the word load must finish before any stage data is used.
		while (!GameSystem.GetInstance().IsLoadFinish)
		{
			yield return null;
		}
		while (!GameSystem.GetInstance().IsWordLoadFinish)
		{
			yield return null;
		}

		/*
		 * 演出まわり
		 */
		yield return null;
		yield return null;

		// スタートボタンのパーティクルエフェクトOn
		SetGameStartButtonEffect();
		// Calling GetInstance here makes CtrlQuestion exist while the break effect is still
		// running, so InitStageData later does not stall it.
		yield return null;

		// ゲームデータ初期化中も演出を動かしておきたいのでここでCtrlQuestion初期化
		CtrlQuestion question = CtrlQuestion.GetInstance();

		while (CtrlExploder.GetInstance().IsBreakScreenProcess)
		{
			yield return null;
		}

		if (_isOrderBlur)
		{
			CtrlOffScreen.GetInstance().StartRadialBlur(_menuToGameRadialBlurDuration);
		}
		// The blur started here is given a duration and is not ended in this coroutine;
		// ChangeGameToMenu later clears it with CleanCoroutineRadialBlur.
		_isOrderBlur = false;
		yield return null;

		// オフに切り替える
		ObjMenuNavigation.GetInstance().SwitchMenuOrBackButton(false, true, false);

		// 表示画面
		_changeOldMenu.Close();
		_changeOldMenu.gameObject.SetActive(false);
		yield return null;

		// 問題の初期化
		question.InitStageData();
		// The coroutine pauses here while ObjMsgBoxExamFreeFirstDate is active, before the
		// remaining message boxes and modals are closed.
		yield return null;

		// 初プレイが終わるまで待つ
		while (ObjMsgBoxExamFreeFirstDate.GetInstance().Active)
		{
			yield return null;
		}


		// 確認ダイアログなどのモーダル系もすべて閉じておく
		if (CtrlMsgBox.GetInstance().ActiveMsgBox)
		{
			CtrlMsgBox.GetInstance().ActiveMsgBox.Close();
		}
		if (CtrlModal.GetInstance().ActiveModal)
		{
			CtrlModal.GetInstance().ActiveModal.Close();
		}

		/*
		 * ランキングステージの準備
		 * textResourcesでも使っているので初期化する
		 */
		if (CtrlQuestion.GetInstance().IsRankingStage())
		{
			CtrlRanking.GetInstance().Init();
		}
		// 問題の初期化
		else if (isModeWriting)
		{
			/*
			 * モードの解決をもう少し早めにすること安定しなかったので
			 */
			CtrlQuestion.GetInstance().CheckIllegalStageId();	// モードをセットしてからセットすること
			// CheckIllegalStageId runs first, after the mode is known. Each data step is wrapped
			// so that an exception is logged and the coroutine still goes on to show the game.
			try
			{
				// SetQuestionData内で初期化にこのメソッドを使っているのでロードのタイミングが早すぎるとNullエラー
				CtrlWritingMode.GetInstance().LoadData(CtrlQuestion.GetInstance().CurrentStageId);

				CtrlWordEn.GetInstance().SetQuestionDataForWritingMode();
			}
			catch(System.Exception e)
			{
				Debug.LogException(e);
			}
			yield return null;

			try
			{
				CtrlWordJp.GetInstance().SetQuestionDataForWritingMode();
			}
			catch(System.Exception e)
			{
				Debug.LogException(e);
			}
			yield return null;

			// 初回プレイかどうかを保存しておく
			if (!CtrlSaveData.GetInstance().LoadWritingModeFirstPlay())
			{
				// The first-play save is written only while it still reads false, so this is done
				// once.
				CtrlSaveData.GetInstance().SaveWritingModeFirstPlay(true);
			}
		}
		else
		{
			CtrlWordEn.GetInstance().SetQuestionData();
			yield return null;
			CtrlWordJp.GetInstance().SetQuestionData();
			yield return null;
		}

		// ゲーム画面表示
		GameSystem.GetInstance().CtrlGame.SetActive(true);
		// The game object is shown before the exam tutorial box, and the coroutine waits while
		// that box is active before starting the timer.
		CtrlWordParticle.GetInstance().Reset(true);

		/*
		 * チュートリアル用メッセージ表示
		 */
		if (question.IsExamStage() && CtrlMsgBox.GetInstance().CheckExamStageFirstPlay())
		{
			ObjMsgBoxInGame.GetInstance().OpenExamStageFirstPlay();
		}

		// 表示中は他の処理をさせない
		while (ObjMsgBoxInGame.GetInstance().Active)
		{
			yield return null;
		}

		/*
		 * ゲーム画面の初期化・スタート処理
		 */
		GameSystem.GetInstance().CtrlGameUi.Init(true);

		// The writing-mode timer and word speed are both derived from the stage's average
		// character count.
		int stageAveCharNum	= CtrlWritingMode.GetInstance().StageAveCharNum;
		if (isModeWriting)
		{
			int gameTimeSecForWritingMode	= CtrlTimer.GetInstance().GetGameTimeSecForWritingMode(stageAveCharNum);
			CtrlTimer.GetInstance().StartCountdownForWritingMode(gameTimeSecForWritingMode);
		}
		else
		{
			CtrlTimer.GetInstance().StartCountdownForReadingMode();
		}
		CtrlCombo.GetInstance().Reset();
		CtrlScore.GetInstance().Reset();

		/*
		 * お気に入りステージ・修行ステージなら最終起動日時を更新しておく
		 */
		if (question.IsExamStage())
		{
			int stageId	= question.CurrentStageId;
			int starNum	= question.GetStagePlayInfoMaxStarNum(stageId);
			// Only exam stages with fewer than three stars save their last-run time and stage id;
			// a stage at three stars or more is not recorded.
			if (3 > starNum)
			{
				CtrlSaveData.GetInstance().SaveLastRunExamStageDateTime();
				CtrlSaveData.GetInstance().SaveLastRunExamStageId(stageId);
			}
		}
		else if (question.IsRankingStage())
		{
			CtrlSaveData.GetInstance().SaveLastRunRankingStageDateTime();
		}

		// Each of the two input areas is activated, given a word move duration in writing mode,
		// started, and given one frame before the next.
		for (int i = 0; i < 2; ++i)
		{
			CtrlInputArea coutroll = GameSystem.GetInstance().CtrlInputArea(i);

			// 表示を提供しておく
			coutroll.gameObject.SetActive(true);

			if (GameSystem.GetInstance().IsModeWriting())
			{
				float wordEnMoveDuration	= CtrlWritingMode.GetInstance().GetWordEnMoveDuration(stageAveCharNum);
				coutroll.WordEnMoveDuration	= wordEnMoveDuration;
			}
			coutroll.StartStage();
			yield return null;
		}
		yield return null;

		// 遷移完了
		_coroutine = null;

		// _coroutine is cleared one frame before the coroutine ends, so a new transition can
		// already be accepted on the last frame.
		yield return null;
	}

	/*
	 * ゲーム状態からメニューへ
	 */
	public void ChangeGameToMenu()
	{
		// ゲームブラーを解除しておく
		CtrlOffScreen.GetInstance().CleanCoroutineRadialBlur();

		// メニュースタックを削除し、仮に前の画面としてobjMenuResultをスタックに積んでおきResultからTitle（+SelectMenu等）を表示しているようにみせる
		ObjMenuBase objMenuResult = GameSystem.GetInstance().ObjMenuResult;
		// Besides making the result menu the only stack entry, this sets it as _changeNewMenu. So
		// unless NewMenu is set after this call, the coroutine opens the result menu.
		ResetMenuStack(objMenuResult);

		// TextToSpeechの状態を初期に戻しておく
		CtrlTTS.GetInstance().Reset();

		// 画面遷移を開始する
		_coroutine = _changeGameToMenu();
		// Unlike the other two transitions, this one does not check _coroutine first. It
		// overwrites the field and starts a new coroutine.
		StartCoroutine(_coroutine);
	}

	/// <summary>
	/// Tears down the game and saves the play, then opens _changeNewMenu. The saves run in a fixed
	/// order: answer history, score, play count, date and stars first, then the copy and
	/// master-rate updates, then the two saves with a frame between them.
	/// </summary>
	private IEnumerator _changeGameToMenu()
	{
		yield return null;

		if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
		{
			CtrlCanvasSimpleVisualLevelFader.GetInstance().StartFader(false);
		}
		else
		{
			CtrlExploder.GetInstance().OrderBreakScreen(false);
			CtrlSound.GetInstance().PlayBreakScreenForFinish();
		}
		yield return null;

		CtrlQuestion question = CtrlQuestion.GetInstance();
		// The stage type for the brush-up check below comes from this CtrlQuestion reference, read
		// after the play data has been saved.
		while (CtrlExploder.GetInstance().IsBreakScreenProcess)
		{
			yield return null;
		}

		if (_isOrderBlur)
		{
			CtrlOffScreen.GetInstance().StartRadialBlur();
		}
		yield return null;

		// ゲーム画面非表示
		GameSystem.GetInstance().CtrlGame.SetActive(false);
		// The game UI, timer, combo and word particles are reset before the score is read below.
		// CtrlScore is not reset here, so the score of the finished play is still available.
		GameSystem.GetInstance().CtrlGameUi.Init(false);
		CtrlTimer.GetInstance().StopCountdown();
		CtrlCombo.GetInstance().Reset();
		CtrlWordParticle.GetInstance().Reset(false);
		ClearGameStartButtonEffect();

		// 回答履歴保存
		question.AddTemporaryWordResultHistory();
		int score	= CtrlScore.GetInstance().Score;
		question.AddStagePlayInfoScoreHistory(score);
		question.AddStagePlayInfoPlayCount();
		question.UpdateStagePlayInfoLastPlayDate();
		CtrlScore.GetInstance().CalcGetStarAndNextStageOpen();
		// 復習ステージの覚え方判定で使用するので、先に他のステージモードから取得しておく。復習ステージの判定をリフレッシュするタイミングはこの _changeGameToMenu() 関数のコルーチン最後にやってるが、ステージプレイ記録の保存を行ういくつかのクラスのコルーチンよりも後にやってるので、先にここで全ステージから暗記度を取得しておくことに問題はない。
		question.CopyStagePlayInfoWordDataNormalStageAndExamStage();
		question.UpdateStagePlayInfoStageMasterRate();
		question.UpdateStagePlayInfoStageMasterRateRefNormalStagesOrExamStage();
		yield return null;
		question.SaveStagePlayInfo();
		yield return null;
		question.SaveStagePlayInfoRefNormalStagesOrExamStage();

		yield return null;

		// 表示を消しておく
		for (int i = 0; i < 2; ++i)
		{
			CtrlInputArea coutroll = GameSystem.GetInstance().CtrlInputArea(i);
			coutroll.Finish();
			coutroll.gameObject.SetActive(false);
		}

		yield return null;

		/*
		 * 状態復帰
		 */
		if (_isOrderBlur)
		{
			CtrlOffScreen.GetInstance().EndRadialBlur();
		}
		_isOrderBlur = false;
		// 背景復帰
		GameSystem.GetInstance().CanvasBg.SetActive(true);

		// 表示画面の切り替え
		_changeNewMenu.gameObject.SetActive(true);
		// As in _changeMenu, the menu is activated one frame before Open.
		yield return null;
		_changeNewMenu.Open();

		/*
		 * 月の再配置
		 */
		ObjMoon.GetInstance().ClearBigMoonRiseAnimation();
		ObjMoon.GetInstance().StartTitleAnimation();
		ObjMoon.GetInstance().ClearAnimation();

		// 復習ステージから帰還した場合、最終起動日時を更新しておく
		if (question.IsBrushUpStage())
		{
			// This is saved only after the new menu has opened.
			CtrlSaveData.GetInstance().SaveLastRunBrushUpStageDateTime();
		}

		// 遷移完了
		_coroutine = null;
	}

	/*
	 * 以下、演出メソッド
	 */
	/*
	 * フェードイン演出
	 */
	private void _setUiFadeInAnimation(GameObject targetGameObject, bool fadeIn, float delay)
	{
		// The object is moved by _uGuiFadeMoveValue and then tweened back to where it started. For
		// example, at y=100 with a value of 10, fade-in starts it at 110 and fade-out at 90;
		// either way it eases back to 100 over _uGuiFadeMoveDuration after the given delay.
		RectTransform rectTransform	= targetGameObject.GetComponent<RectTransform>();
		Vector2 startPos	= rectTransform.anchoredPosition;
		float startY		= startPos.y;
		if (fadeIn)
		{
			startY	+= _uGuiFadeMoveValue;
		}
		else
		{
			startY	-= _uGuiFadeMoveValue;
		}
		rectTransform.anchoredPosition	= new Vector2(startPos.x, startY);
		// DOKill(false) stops any running tween on this transform without completing it, so an
		// earlier tween does not keep moving it.
		rectTransform.DOKill(false);

		rectTransform
		.DOAnchorPos(startPos, _uGuiFadeMoveDuration)
		.SetEase(_uGuiFadeEaseType)
		.SetDelay(delay);
	}

	public void SetUiFadeInAnimation(GameObject[] fadeAnimGuiObjects, bool fadeIn, float delay)
	{
		// The delays add up across the objects: with delay 0.1 and three objects, they start at 0,
		// 0.1 and 0.2, and the first one starts at once.
		float totalDelay	= 0f;
		for (int i = 0; i < fadeAnimGuiObjects.Length; ++i)
		{
			_setUiFadeInAnimation(fadeAnimGuiObjects[i], fadeIn, totalDelay);
			totalDelay	+= delay;
		}
	}

	/*
	 * スクロール演出
	 */
	public void StartScroll(GameObject targetGameObject)
	{
		RectTransform rectTransform	= targetGameObject.GetComponent<RectTransform>();
		Vector2 startPos	= rectTransform.anchoredPosition;
		// Only y is forced to the start value; x is kept. The object then tweens to y=0 after
		// _uGuiScrollAnimDelay.
		startPos.y			= _uGuiScrollAnimStartY;
		rectTransform.anchoredPosition	= startPos;

		float endY			= 0;
		rectTransform.DOKill(false);

		rectTransform
		.DOAnchorPos(new Vector2(startPos.x, endY), _uGuiScrollAnimDuration)
		.SetEase(_uGuiScrollAnimEaseType)
		.SetDelay(_uGuiScrollAnimDelay);
	}

	/*
	 * スケールアニメーションを複数表示する
	 *
	 * rootObj		スケールアニメーションをかけるオブジェクトは後代に持っておくこと
	 * startDelay	最初に動かし始めるまでの時間
	 * addDelay		メニューボタン１つ分のアニメーション開始までの時間増加分
	 */
	public void StartScaleAnimations(GameObject rootObj, float startDelay, float addDelay, int limitObjNum = -1)
	{
		// Only the children of rootObj are searched, not rootObj itself. The delay carries over
		// from one child's subtree to the next, so all tagged objects are staggered in one
		// depth-first sequence.
		float delay = startDelay;
		int objNum	= 0;
		foreach (Transform child in rootObj.transform)
		{
			delay = _startScaleAnimations(child.gameObject, delay, addDelay, ref objNum, limitObjNum);
		}
	}

	/// <summary>
	/// Objects tagged "UIAnimation" get the scale animation and push the delay on by addDelay.
	/// objNum is shared through ref. Once it reaches limitObjNum, a tagged object is still animated
	/// but its own children are not searched; with the default -1 this happens from the first
	/// tagged object.
	/// </summary>
	private float _startScaleAnimations(GameObject rootObj, float delay, float addDelay, ref int objNum, int limitObjNum = -1)
	{
		string uiAnimationTag = "UIAnimation";
		Transform child = rootObj.transform;
		if (child.tag == uiAnimationTag)
		{
			_startScaleAnimations(child.gameObject, _uGuiScaleAnimationEaseType, _uGuiScaleAnimationDuration, delay);
			delay += addDelay;
			// object数削減
			objNum++;
			if (objNum >= limitObjNum)
			{
				return delay;
			}
		}

		foreach (Transform nextChild in rootObj.transform)
		{
			delay = _startScaleAnimations(nextChild.gameObject, delay, addDelay, ref objNum, limitObjNum);
		}

		return delay;
	}


	/*
	 * スケールアニメーションを複数表示する（startDelayは共通設定）
	 *
	 * rootObj		スケールアニメーションをかけるオブジェクトは後代に持っておくこと
	 * limitObjNum	アニメーションするオブジェクト数の上限. デフォルトは-1
	 */
	public void StartScaleAnimations(GameObject rootObj, int limitObjNum = -1)
	{
		StartScaleAnimations(rootObj, _uGuiScaleAnimationStartDelay, _uGuiScaleAnimationAddDelay, limitObjNum);
	}

	/*
	 * スケールアニメーション
	 */
	private void _startScaleAnimations(GameObject obj, Ease ease, float duration, float delay)
	{
		// 大きさにバラツキがあるので取得した大きさから目的の大きさを拡大率で取得して入れなおす
		float trueScale = obj.transform.localScale.x;
		// The x scale is applied to all three axes. For example, a start scale of 0.5 on an object
		// at x=2 sets it to 1 and tweens it back up to 2.
		obj.transform.localScale	= new Vector3(_uGuiScaleAnimationStartScale * trueScale, _uGuiScaleAnimationStartScale * trueScale, _uGuiScaleAnimationStartScale * trueScale);

		obj.transform
		.DOScale(trueScale, duration)
		.SetEase(ease)
		.SetDelay(delay);
	}

	/*
	 * メニューボタンを配列に格納する
	 *
	 * rootObj		「ボタン」を後代に持っているオブジェクトのルート
	 */
	public void GetMenuButtons(GameObject rootObj, List<ObjMenuButton> objMenuButtons)
	{
		// Buttons are appended in depth-first order and the list is not cleared first. rootObj's
		// own ObjMenuButton is not included.
		foreach (Transform child in rootObj.transform)
		{
			_getMenuButtons(child.gameObject, objMenuButtons);
		}
	}

	/// <summary>
	/// A GameObject's own ObjMenuButton is added before any of its descendants.
	/// </summary>
	private void _getMenuButtons(GameObject rootObj, List<ObjMenuButton> objMenuButtons)
	{
		// 自身を格納する
		ObjMenuButton objMenuButton = rootObj.GetComponent<ObjMenuButton>();
		if (objMenuButton)
		{
			objMenuButtons.Add(objMenuButton);
		}

		foreach (Transform child in rootObj.transform)
		{
			_getMenuButtons(child.gameObject, objMenuButtons);
		}
	}

	/*
	 * 現在表示しているメニューのハイライトの有効フラグを設定
	 */
	public void SetEnableActiveMenuHightLight(bool flag)
	{
		if (null == _changeNewMenu) return;

		SetEnableActiveMenuHightLight(flag, _changeNewMenu.gameObject);
		SetEnableActiveMenuHightLight(flag, ObjMenuNavigation.GetInstance().gameObject);
	}

	public void SetEnableActiveMenuHightLight(bool flag, GameObject gameObject)
	{
		// Passing false skips inactive objects. The SpriteRenderer of each active shiny-reflect
		// object is switched on or off.
		_2dxFX_AL_Shiny_Reflect[] rs = gameObject.GetComponentsInChildren<_2dxFX_AL_Shiny_Reflect>(false);
		foreach (_2dxFX_AL_Shiny_Reflect r in rs)
		{
			SpriteRenderer spriteRenderer	= r.gameObject.GetComponent<SpriteRenderer>();
			spriteRenderer.enabled			= flag;
		}
	}

	/*
	 * 現在表示しているメニューのスクローラーの有効フラグを設定
	 */
	public bool SetEnableActiveMenuScroller(bool flag)
	{
		bool isActiveMenuScroller	= false;
		if (null == _changeNewMenu)
		{
			return isActiveMenuScroller;
		}

		// Passing true includes inactive scrollers. The method returns true only if at least one
		// scroller's active state actually changed.
		EnhancedScroller[] enhancedScrollers = _changeNewMenu.gameObject.GetComponentsInChildren<EnhancedScroller>(true);
		foreach (EnhancedScroller enhancedScroller in enhancedScrollers)
		{
			// active状態が正しく設定されておけば何もしない
			if (flag != enhancedScroller.gameObject.activeSelf)
			{
				enhancedScroller.gameObject.SetActive(flag);
				isActiveMenuScroller	= true;
			}
		}

		return isActiveMenuScroller;
	}

	/*
	 * ←のボタンの上ならパーティクル抑制できる
	 */
	private bool _checkEnableTapParticle(Vector3 mousePosition)
	{
		// 避難場所を清掃してから使用すること
		_raycastResults.Clear();

		// 押した座標にあるやつを一覧から探す
		PointerEventData pointerEvendData	= new PointerEventData(EventSystem.current);
		pointerEvendData.position			= mousePosition;
		// _raycastResults is reused for every tap and cleared first, so no results from an earlier
		// tap are left in it.
		EventSystem.current.RaycastAll(pointerEvendData, _raycastResults);

		// その中から指定のオブジェクトを持っているものがあればタップパーティクルを消す
		foreach (RaycastResult raycastResult in _raycastResults)
		{
			// Any UI object under the tap tagged "NoTapParticle" stops the particles, even one
			// lying under other objects.
			if ("NoTapParticle" == raycastResult.gameObject.tag)
			{
				return false;
			}
		}

		return true;
	}
}

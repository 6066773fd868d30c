/*
 * Base message box. Open zeroes the canvas alpha, registers the box as CtrlMsgBox's active box and
 * blocks touches. It then runs the _open coroutine on CtrlMsgBox, which waits the delay and then:
 * shows the object, fades it in, animates the buttons and overlays, plays a sound, turns off the
 * menu highlight and scroller, and hides the chart. Close undoes these steps, stops that coroutine
 * and unregisters the box. Callers reach the buttons by index into the serialized array to set
 * their text, visibility and click actions.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using TMPro;

/// <summary>
/// メッセージボックスインスタンス
/// </summary>
public class ObjMsgBoxBase : ObjMenuBase 
{
    [SerializeField]
    [Header("フェード用overlay tweenanim")]
    DOTweenAnimation _overlayImageFadeAnim = null;

    [SerializeField]
    [Header("画面全体カバー用フェードoverlay tweenanim")]
    DOTweenAnimation _overlayCoverAllImageFadeAnim = null;


	// ボタンのインスタンス
	[SerializeField]
	UnityEngine.UI.Button[] _buttons;

    // ビジュアルレベルによってtweenのスピードを変える
    const float _simpleVisualLevelFadeSpeed = 2.0f;

	// テキストメッシュ
	[SerializeField]
	private TMP_Text _textMeshText;

	// キャンバスフェード
	private CanvasFader _canvasFader;
	/// <summary>
	/// Fetched on first Open, together with the CanvasFader.
	/// </summary>
	private CanvasGroup _canvasGroup;
	// 開くコルーチン(CtrlMsgBox上で動く)
	private Coroutine _coroutineOpen;
    // スクローラー切り替えフラグ
    bool _scrollerActiveSwitchEnable;

    /// <summary>
    /// Seconds _open waits before showing the box; a value of 0 or less shows it without waiting.
    /// It can be set from outside but not read.
    /// </summary>
    float _delay = 0.2f;
	public float Delay {
		set
		{
			this._delay = value;
		}
	}


    /// <summary>
    /// 開く
    /// </summary>
	public override void Open()
	{
		// フェードがなければ取得
		if(null == _canvasFader ) {
			_canvasFader = GetComponent<CanvasFader>();
		}
		if(null == _canvasGroup) {
			_canvasGroup = this.GetComponent<CanvasGroup>();
		}

        // Alpha is zeroed at once so nothing shows during the delay before the coroutine's fade.
        _canvasGroup.alpha = 0;

		// MsgBoxを設定
		CtrlMsgBox.GetInstance().ActiveMsgBox = this;

		// タッチブロックオーバーレイをONにする
		ObjMenuNavigation.GetInstance().SetOverlayTouchBlock(true);

		// フェードさせて、ハイライトしてるメニューをフェードさせるCoroutineを動かす
        _coroutineOpen = CtrlMsgBox.GetInstance ().StartCoroutine(_open(_delay));
	}

    /// <summary>
    /// tweenの再生速度を初期化する
    /// </summary>
    void _initAnimationTimeScale(DOTweenAnimation anim)
    {
        // Does nothing until the DOTweenAnimation has created its tween.
        if(anim.tween != null)
        {
            // At the simple visual level the fade runs at timeScale 2, so a 0.5 s fade finishes in
            // 0.25 s.
            if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
            {
                // シンプルビジュアル
                anim.tween.timeScale = _simpleVisualLevelFadeSpeed;
            }
            else
            {
                // していない場合
                anim.tween.timeScale = 1;
            }
        }

    }

	/// <summary>
	/// 開くコルーチン
	/// </summary>
	IEnumerator _open( float duration)
	{
		// The coroutine runs on CtrlMsgBox because this GameObject may still be inactive until
		// SetActive below, and Unity cannot start coroutines on an inactive object.
		if( 0 < duration) {
			yield return new WaitForSeconds( duration );
		}
		
		// 表示
		gameObject.SetActive(true);
		
		// フェードパラメータを設定
		_canvasFader.Play(isForwardPlay:false, isIgnoreSimpleVisualLevel:true, null);

        // ボタンを歩かせる
        StartAnimButtons();

        // オーバーレイ全体のフェードアニメ再生
        if (_overlayCoverAllImageFadeAnim)
        {
            // アニメスピードを初期化する
            _initAnimationTimeScale(_overlayCoverAllImageFadeAnim);

            // Each overlay is optional, and its time scale is set before it restarts.
            _overlayCoverAllImageFadeAnim.DORestart(false);
        }
        // オーバーレイ部分のアニメ再生
        if (_overlayImageFadeAnim)
        {
            // アニメスピードを初期化する
            _initAnimationTimeScale(_overlayImageFadeAnim);
            
            _overlayImageFadeAnim.DORestart(false);
        }

        // 効果音
        CtrlSound.GetInstance().PlayFade();

        // メニューをハイライト中なら処理
        CtrlMenu.GetInstance().SetEnableActiveMenuHightLight(false);
        {
            // メニューのスクローラーを考慮する
            _scrollerActiveSwitchEnable = CtrlMenu.GetInstance().SetEnableActiveMenuScroller(false);
        }

		// Hide(true) pairs with Hide(false) in Close. The scroller call's return value was stored
		// above, so Close re-enables the scroller only when that call returned true.
		CtrlChart.GetInstance().Hide(true);

		yield return null;
	}

    /// <summary>
    /// バックキーによるメッセージボックスクローズ
    /// </summary>
	public void CloseFromBackKey()
	{
		// アクティブ状態だった場合のみ閉じる

		if(GetButtonActive(0)) {
			// The back key closes the box only while button 0 is shown; a box with button 0 hidden
			// ignores it.
			Close();
		}
	}

	/// <summary>
	/// メッセージボックスクローズ
	/// </summary>
	public override void Close()
	{
		// タッチブロックオーバーレイをOFFにする
		ObjMenuNavigation.GetInstance().SetOverlayTouchBlock(false);

        // 一時コルーチンを止める(開くコルーチンは CtrlMsgBox 上で動いている)
        base.StopAllCoroutines();
        // The open coroutine runs on CtrlMsgBox, so StopAllCoroutines here does not reach it.
        // Stopping it there keeps a delayed _open from showing the box again after Close.
        if (null != _coroutineOpen)
        {
            CtrlMsgBox.GetInstance().StopCoroutine(_coroutineOpen);
        }
        
        // 効果音
        CtrlSound.GetInstance().PlayFade();
        // ハイライト中だった場合の処理
        CtrlMenu.GetInstance().SetEnableActiveMenuHightLight(true);
        {
            // メニューのスクローラー考慮があった場合がったら次のフラグを戻す
            if (_scrollerActiveSwitchEnable)
            {
                CtrlMenu.GetInstance().SetEnableActiveMenuScroller(true);
            }
        }

        // チャート表示復帰
        CtrlChart.GetInstance ().Hide (false);

        // オーバーレイ部分のアニメ逆再生 
        if (_overlayImageFadeAnim)
        {
            _overlayImageFadeAnim.DOPlayBackwards();
        }

        // キャンバスフェード開始
        _canvasFader.Play(isForwardPlay:true, isIgnoreSimpleVisualLevel:true, OnCompleteFadeout);

        // メッセージボックス参照を消す
        CtrlMsgBox.GetInstance().ActiveMsgBox = null;

        // スクロール位置初期化
        ResetScrollPosY();

		// 非表示
		gameObject.SetActive(false);
	}

    /// <summary>
    /// Completion callback for the canvas fade started in Close.
    /// </summary>
    public void OnCompleteFadeout()
    {
        // 非表示
        gameObject.SetActive(false);
    }

	/// <summary>
	/// メッセージテキストを設定する
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetText(string text)
	{
		_textMeshText.text = text;
	}

	/// <summary>
	/// ボタンテキストを設定する
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetButtonText(int buttonIndex, string text)
	{
        // The index must be within _buttons, and the button must carry an ObjMenuButton component.
        ObjMenuButton objMenuButtonComponent = _buttons [buttonIndex].gameObject.GetComponent<ObjMenuButton>();
        objMenuButtonComponent.SetButtonText(text);
	}

    /// <summary>
    /// 指定したボタンを活性化する
    /// </summary>
    /// <param name="buttonIndex">Button index.</param>
    /// <param name="active">If set to <c>true</c> active.</param>
    public void SetButtonActive(int buttonIndex, bool active)
    {
        // Showing a button also enables its ObjMenuButton, if it has one, and starts its animation
        // with zero arguments; hiding only deactivates the object.
        _buttons[buttonIndex].gameObject.SetActive(active);

        // 活性状態にして最初のアニメーションを再生しておく
        if (active)
        {
            ObjMenuButton objMenuButton = _buttons[buttonIndex].gameObject.GetComponent<ObjMenuButton>();
            if (objMenuButton)
            {
                objMenuButton.SetEnable(active);
                objMenuButton.StartAnimation(0.0f, 0.0f, 0.0f);
            }
        }
    }

    /// <summary>
    /// ボタンが表示中かどうかを返す
    /// </summary>
    /// <returns><c>true</c> if this instance get button active the specified buttonIndex; otherwise, <c>false</c>.</returns>
    /// <param name="buttonIndex">Button index.</param>
    public bool GetButtonActive(int buttonIndex)
	{
		// activeSelf reflects only this button's own flag, not whether its parents are active.
		return _buttons[buttonIndex].gameObject.activeSelf;
	}

	/// <summary>
	/// 指定したボタンのActionを設定する
	/// </summary>
	/// <param name="buttonIndex">Button index.</param>
	/// <param name="call">Call.</param>
	public void SetButtonAction(int buttonIndex, UnityEngine.Events.UnityAction call )
	{
		// Replaces the earlier runtime listeners, so repeated calls for one index leave only the
		// latest action.
		_buttons [buttonIndex].onClick.RemoveAllListeners ();
		_buttons [buttonIndex].onClick.AddListener (call);
	}

    /// <summary>
    /// ボタンの数を返す
    /// </summary>
    /// <returns>ボタンの数.</returns>
    public int GetBunntonNum()
    {
        return _buttons.Length;
    }

    /// <summary>
    /// スクロール位置を初期化する
    /// </summary>
    public void ResetScrollPosY()
    {
        // Without a text component there is nothing to reset.
        if(null == _textMeshText)
        {
            return ;
        }

        RectTransform rect = _textMeshText.gameObject.GetComponent<RectTransform>();
        Vector3 pos = rect.position;

        Debug.Log(string.Format("ResetScrollPosY: '{0}' -> '{1}' ", pos.y, 0));
        // Only the world-space Y becomes 0; X and Z keep their values.
        pos.y = 0;
        rect.position  = pos;
    }
}

/*
 * Shows and hides a social-sharing modal. Open activates the object, and that runs OnEnable, which
 * restarts the overlay fade, plays the canvas fader in reverse and starts the button animations.
 * Close plays the overlay fade backwards and fades the canvas forward. Each share button passes a
 * fixed label string to CtrlTTS's Android_OpenShare.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// sns拡散する
/// </summary>
public class ObjModalSns : ObjModalBase
{
    static ObjModalSns _instance = null;

    // SNSのオーバーレイを動かす
    [SerializeField]
    private DOTweenAnimation _overlayImageFadeAnim = null;


    /// <summary>
    /// Fetches the instance from GameSystem on first use. Unity's bool test on a destroyed object
    /// returns false, so the lookup runs again after the cached object is destroyed.
    /// </summary>
    public static ObjModalSns GetInstance()
    {
        if (!_instance)
        {
            _instance = GameSystem.GetInstance().ObjModalSns;
        }
        return _instance;
    }

    public void OnClickButtonClose()
    {
        Close();
    }

    public override void Open()
    {
        base.Open();
        gameObject.SetActive(true);
    }

    public override void Close()
    {
        base.Close();
        _overlayImageFadeAnim.DOPlayBackwards();
        // The object stays active until the forward fade finishes; _onCompleteFadeout hides it
        // then, so the fade stays visible.
        GetComponent<CanvasFader>().Play(isForwardPlay:true, isIgnoreSimpleVisualLevel:true, _onCompleteFadeout);
    }

    private void _onCompleteFadeout()
    {
        // 非表示
        gameObject.SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // オーバーレイのフェードアニメ再生
        _overlayImageFadeAnim.DORestart(false);
        
        {
            // フェードパラメータを設定
            GetComponent<CanvasFader>().Play(isForwardPlay:false, true, null);
        }
            
        // ボタンアニメ
        StartAnimButtons();
    }

    /************************************************************
     * Button関連.
     ************************************************************/
    public void OnClickButtonTwitter()
    {
        // Twitterを開く
        CtrlTTS.GetInstance().Android_OpenShare("Twitter");
    }

    public void OnClickButtonFacebook()
    {
        // Facebookを開く
        CtrlTTS.GetInstance().Android_OpenShare("Facebook");
    }

    public void OnClickButtonLine()
    {
        // Lineを開く
        CtrlTTS.GetInstance().Android_OpenShare("Line");
    }

    public void OnClickButtonInstagram()
    {
        // Instagramを開く
        CtrlTTS.GetInstance().Android_OpenShare("Instagram");
    }

    public void OnClickButtonOther()
    {
        // Otherを開く
        CtrlTTS.GetInstance().Android_OpenShare("Other");
    }
}

/*
 * Runs a one-time guided tutorial as a chain of coroutines. StartTutorial hides the background and
 * starts _start, which waits for loading and the screen-break animation, closes the menu that
 * launched it, prepares the game screen and then runs _update. _update plays step 0, repeats step
 * 1 until _step becomes Step2Init, then plays steps 2 and 3 and calls EndTutorial. EndTutorial's
 * _end coroutine waits for the break animation again, restores the title menu, and saves the
 * cleared flag and first-play data. Message boxes hold progress until the box object deactivates
 * itself.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// チュートリアルのコントローラ.
/// </summary>
public class CtrlTutorial : MonoBehaviour
{
  /// <summary>
  /// Progress states written to _step; only Step2Init is tested in the shown code, while the others
  /// just record progress.
  /// </summary>
  public enum EStep
  {
    Step0Init,
    Step0Running,
    Step0Clear,
    Step1Init,
    Step1Running,
    Step1Fail,
    Step1Clear,
    Step2Init,
    Step2Running,
    Step2Clear,
    Step3Init,
    StepEnd,
  }

  /// <summary>
  /// singletonパターン.
  /// </summary>
  private static CtrlTutorial _instance = null;
  /// <summary>
  /// singletonパターン用ゲッター.
  /// </summary>
  public static CtrlTutorial GetInstance()
  {
    // Lazy lookup: the first call caches GameSystem's reference, and later calls reuse that cached
    // reference.
    if(_instance == null)
    {
      _instance = GameSystem.GetInstance().CtrlTutorial;
    }
    return _instance;
  }  

  /// <summary>
  /// チュートリアルのクリア情報を確認する.
  /// </summary>
  public bool IsEnable()
  {
    // Returns true until _end has saved the cleared flag, so once the tutorial finishes this turns
    // false.
    return (CtrlSaveData.GetInstance().LoadClearTutorial() == false);
  }

  /// <summary>
  /// 初期化
  /// </summary>
  private void _init()
  {
    _step = EStep.Step0Init;
  }
  
  /// <summary>
  /// 開始.
  /// </summary>
  public void StartTutorial(ObjMenuBase oldMenu)
  {
    // Kept so that _start can close and hide this menu once the break animation is over.
    _changeOldMenu = oldMenu;

    GameSystem.GetInstance().CanvasBg.SetActive(false);
    this.gameObject.SetActive(true);

    //チュートリアル始まりイベント送信
    CtrlAnalytics.GetInstance().EventTutorialBegin();
    
    _coroutine = _start();
    StartCoroutine(_coroutine);
  }

  /// <summary>
  /// 開始処理。
  /// </summary>
  private IEnumerator _start()
  {
    var objLoadingIndicator = GameSystem.GetInstance().ObjLoadingIndicator;
    // The indicator is re-shown every frame while loading; if loading is already done the loop is
    // skipped and it is only hidden.
    while(GameSystem.GetInstance().IsLoadFinish == false)
    {
      objLoadingIndicator.SetActive(true);
      yield return null;
    }
    objLoadingIndicator.SetActive(false);

    //ゲーム開始時アニメを止めて、スクリーン戻りのアニメーションに切り替える
    CtrlExploder.GetInstance().OrderBreakScreen(true);

    //破片演出のSEを再生
    CtrlSound.GetInstance().PlayBreakScreenForStart();

    // アーカイブ用単語データ初期化が終わるまで待つ。終わっていなければ表示できない。
    while(GameSystem.GetInstance().IsWordLoadFinish == false){
      yield return null;
    }

    //チュートリアル開始前のアニメが終わるまで待つ
    while(CtrlExploder.GetInstance().IsBreakScreenProcess)
    {
      yield return null;
    }

    //スクリーンを”破壊して開始”するアニメが帰ってくる時は、今は元の画面なonMenuSceen
    _changeOldMenu.Close();
    _changeOldMenu.gameObject.SetActive(false);

    yield return null;

    //新しい単語設定
    _resetQuestionData();

    //チュートリアルでゲーム画面を表示する。
    GameSystem.GetInstance().CtrlGame.SetActive(true);
    GameSystem.GetInstance().CtrlGameUi.Init(true);
    CtrlWordParticle.GetInstance().Reset(true);

    //チュートリアルに合わせて表示を切り替える
    CtrlGameUi.GetInstance().SetDummyObjGameUiTimer();

    //最初は採点は見出さない。
    _textRateLabel.gameObject.SetActive(false);

    //スコアとコンボは0から始めたい
    CtrlCombo.GetInstance().Reset();
    CtrlScore.GetInstance().Reset();

    // Yielding the nested enumerator runs the whole tutorial inside the coroutine started by
    // StartTutorial.
    yield return _update();


  }

  /// <summary>
  /// ステップ0の処理.
  /// </summary>
  private IEnumerator _updateStep0()
  {
    //読むモードに見た目だけ変える
    GameSystem.GetInstance().Mode = GameSystem.EMode.Reading;

    //スコアとコンボ表示リセット
    CtrlScore.GetInstance().Reset();
    CtrlCombo.GetInstance().Reset();

    _step = EStep.Step0Init;

    // Step 0 enables only input area 0.
    _setActiveInputArea(true, 0);

    yield return _msgBox(0, _firstMsgBoxDelay);

    _step = EStep.Step0Running;

    // スコアが０以上になったらクリアとする。
    int boderScore = CtrlScore.GetInstance().BaseAddScore;
    // The step clears once the score reaches one base award, since it was reset just above; with a
    // BaseAddScore of 100, it clears at 100 or more.
    while(CtrlScore.GetInstance().Score < boderScore)
    {
      yield return null;
    }

    _step = EStep.Step0Clear;
    _textRateLabel.gameObject.SetActive(true);
    CtrlSound.GetInstance().PlayReward(5, _sePlayRewardDuration);

    yield return _msgBox(1, _msgBoxDelayDuration);
    
    _step = EStep.Step1Init;

    yield return null;
  }

  /// <summary>
  /// ステップ1の処理
  /// </summary>
  private IEnumerator _updateStep1()
  {
    //読むモードに見た目だけ変える
    GameSystem.GetInstance().Mode = GameSystem.EMode.Reading;

    //スコアとコンボ表示リセット
    CtrlScore.GetInstance().Reset();
    CtrlCombo.GetInstance().Reset();

    //新しい単語
    _resetQuestionData();

    // Half-second pause after the new words are set, before the rate label is hidden and the
    // inputs are enabled.
    yield return new WaitForSeconds(0.5f);
    
    //表示リセット
    _textRateLabel.gameObject.SetActive(false);
    
    _setActiveInputArea(true , 0);
    _setActiveInputArea(true , 1);

    yield return _msgBox(2, _msgBoxDelayDuration);

    _step = EStep.Step1Running;

    // スコアが０以上になったらクリアとする。
    int boderScore = CtrlScore.GetInstance().BaseAddScore * 2;
    while(CtrlScore.GetInstance().Score < boderScore)
    {
      yield return null;
    }

    // After the target is reached, the score is read again only after this delay, so points scored
    // meanwhile count.
    yield return new WaitForSeconds(_msgBoxDelayDuration);

    int score = CtrlScore.GetInstance().Score;
    // Exactly twice the base fails and anything above it clears; with a base of 100, a score of
    // 200 fails and 250 clears. On failure, _step returns to Step1Init, so _update runs this
    // method again.
    if(boderScore == score)
    {
      _step = EStep.Step1Fail;
      yield return _msgBox(4, _msgBoxDelayDuration);
      _step = EStep.Step1Init;
    }
    else if(boderScore < score)
    {
      _step = EStep.Step1Clear;
      _textRateLabel.gameObject.SetActive(true);
      CtrlSound.GetInstance().PlayReward(5, _sePlayRewardDuration);
      
      yield return _msgBox(3, _msgBoxDelayDuration);
      // _update's loop waits for this value, so setting it here ends the step 1 repeats.
      _step = EStep.Step2Init;

      _setActiveInputArea(false , 0);
      _setActiveInputArea(false , 1);

      //採点文言表示は消す
      _textRateLabel.gameObject.SetActive(false);
    }
    yield return null;
  }

  /// <summary>
  /// ステップ2の処理.
  /// </summary>
  private IEnumerator _updateStep2()
  {

    //書くモードへ切り替え
    GameSystem.GetInstance().Mode = GameSystem.EMode.Writing;

    //スコアとコンボ表示リセット
    CtrlScore.GetInstance().Reset();
    CtrlCombo.GetInstance().Reset();

    //新しい単語 書くモード用
    _resetQuestionDataForWritingMode();

    _step = EStep.Step2Init;

    //ss1のみを用いて打ち込む練習をする
    _setActiveInputArea(true , 0);

    yield return _msgBox(6, _firstMsgBoxDelay);

    _step = EStep.Step2Running;

    // スコアが０以上になったらクリアとする。
    int boderScore = CtrlScore.GetInstance().BaseAddScore;
    while(CtrlScore.GetInstance().Score < boderScore)
    {
      yield return null;
    }

    _step = EStep.Step2Clear;
    _textRateLabel.gameObject.SetActive(true);
    CtrlSound.GetInstance().PlayReward(5, _sePlayRewardDuration);

    yield return _msgBox(7, _msgBoxDelayDuration);
    _step = EStep.Step3Init;

    _setActiveInputArea(false , 0);

    //採点文言表示は消す
    _textRateLabel.gameObject.SetActive(false);

    yield return null;
  }

  /// <summary>
  /// ステップ3の処理.
  /// </summary>
  private IEnumerator _updateStep3()
  {
    // Closing message, after which _step marks the end.
    yield return _msgBox(5, _msgBoxDelayDuration);
    _step = EStep.StepEnd;
    yield return null;
  }

  /// <summary>
  /// 1回限りの実行。全体の処理。
  /// </summary>
  private IEnumerator _update()
  {
    // チュートリアル全体の実行
    yield return _updateStep0();
    //ステップ1はクリアするまでやり直すので、whileでくくる
    while(_step != EStep.Step2Init)
    {
      yield return _updateStep1();
    }
    yield return _updateStep2();
    yield return _updateStep3();

    //チュートリアル終了
    _coroutine = null;
    EndTutorial();

    yield return null;
  }

  /// <summary>
  /// チュートリアル終了
  /// </summary>
  public void EndTutorial()
  {
    // 破片演出の開始
    CtrlExploder.GetInstance().OrderBreakScreen(true);
    CtrlSound.GetInstance().PlayBreakScreenForStart();

    ObjMoon.GetInstance().ClearAnimation();

    // Hides the tutorial message box while the break animation plays.
    ObjMsgBoxInTutorial.GetInstance().gameObject.SetActive(false);

    _coroutine = _end();
    StartCoroutine(_coroutine);
  }

  /// <summary>
  /// チュートリアル終了処理
  /// </summary>
  private IEnumerator _end()
  {
    // 破片演出まち
    while(CtrlExploder.GetInstance().IsBreakScreenProcess)
    {
      yield return null;
    }

    GameSystem.GetInstance().CtrlGame.SetActive(false);
    //チュートリアルは1ステージだけなのでスコアを初期化しない
    GameSystem.GetInstance().CtrlGameUi.Init(false);
    CtrlCombo.GetInstance().Reset();
    CtrlWordParticle.GetInstance().Reset(false);
    yield return null;

    GameSystem.GetInstance().CanvasBg.SetActive(true);

    //メニューに戻る
    ObjMenuBase nextMenu = ObjMenuTitle.GetInstance();
    ObjMenuTitle.GetInstance().ForceEnableSubMenu();
    nextMenu.gameObject.SetActive(true);
    yield return null;
    
    //チュートリアルクリアしたことを保存
    CtrlSaveData.GetInstance().SaveClearTutorial(true);
    //チュートリアル終了 イベント送信
    CtrlAnalytics.GetInstance().EventTutorialComplete();

    var version = ContextProduct.GetInstance().Version;
    CtrlSaveData.GetInstance().SaveFirstPlayVersionNo(version.bundleversion);
    CtrlSaveData.GetInstance().SaveFirstPlayDateTime();
    CtrlSaveData.GetInstance().SaveWritingModeFirstPlayDateTime(-24);

    nextMenu.Open();

    // Unity stops this component's coroutines when its GameObject is deactivated, so deactivation
    // is the last step.
    _coroutine = null;

    //自分を無効にする
    this.gameObject.SetActive(false); //終了
  }

  /// <summary>
  /// メッセージボックス
  /// </summary>
  private IEnumerator _msgBox(int index, float duration)
  {
    // Waits the duration, opens the message, then waits the duration again; with a duration of 1
    // the box takes at least 2 seconds. It then polls until the box deactivates itself.
    yield return new WaitForSeconds(duration);

    // メッセージを表示
    ObjMsgBoxInTutorial.GetInstance().gameObject.SetActive(true);
    ObjMsgBoxInTutorial.GetInstance().Open(index);
    yield return new WaitForSeconds(duration);

    // 消えるまで待つ
    while(ObjMsgBoxInTutorial.GetInstance().gameObject.activeSelf)
    {
      yield return null;
    }
  }

  /// <summary>
  /// 入力エリア有効化設定
  /// </summary>
  private void _setActiveInputArea(bool active , int index)
  {
    // The index selects the input area; enabling activates the area and then starts its stage,
    // while disabling finishes the area and then deactivates it.
    var area = GameSystem.GetInstance().CtrlInputArea( index );
    if (active)
    {
      area.gameObject.SetActive(true);
      area.StartStage();
    }
    else
    {
      area.Finish();
      area.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// 使いまわすデータを初期化する
  /// </summary>
  private void _resetQuestionData() 
  {
    //新しい単語生成
    CtrlQuestion.GetInstance().InitTutorialStageData();
    //新しい単語セット
    CtrlWordEn.GetInstance().SetQuestionData();
    CtrlWordJp.GetInstance().SetQuestionData();
  }
  
  /// <summary>
  /// 使いまわすデータを初期化する。書くモード用
  /// </summary>
  private void _resetQuestionDataForWritingMode() 
  {
    //新しい単語生成
    CtrlQuestion.GetInstance().InitTutorialStageDataForWritingMode();
    //送るステージデータを変更
    CtrlWritingMode.GetInstance().LoadData( CtrlQuestion.GetInstance().CurrentStageId );
    //新しい単語セット
    CtrlWordEn.GetInstance().SetQuestionDataForWritingMode();
    CtrlWordJp.GetInstance().SetQuestionDataForWritingMode();
  }




  /// <summary>
  /// Serialized so that the inspector shows progress; the step methods write it and _update's loop
  /// reads it.
  /// </summary>
  [SerializeField]
  private EStep _step = EStep.Step0Init;

  /// <summary>
  /// チュートリアル開始時にタップされたメニュー.
  /// </summary>
  private ObjMenuBase _changeOldMenu = null;

  /// <summary>
  /// Holds whichever coroutine this component last started: _start, then _end.
  /// </summary>
  private IEnumerator _coroutine = null;

  /// <summary>
  /// Shown after each step is cleared and hidden again when the next round begins.
  /// </summary>
  [Header("褒め文章ラベル")]
  [SerializeField]
  private TextFx.TextFxTextMeshProUGUI _textRateLabel = null;

  /// <summary>
  /// Also used in step 1 as the wait between reaching the target score and judging it.
  /// </summary>
  [Header("ステップ切り替えからメッセージボックス表示までのディレイ")]
  [SerializeField]
  private float _msgBoxDelayDuration = 1f;

  /// <summary>
  /// Passed to PlayReward with each clear.
  /// </summary>
  [Header("褒めSEのディレイ秒数")]
  [SerializeField]
  private float _sePlayRewardDuration = 1f;

  /// <summary>
  /// Used for the first message of steps 0 and 2.
  /// </summary>
  [Header("チュートリアル開始時のメッセージボックス表示タイミングディレイ")]
  [SerializeField]
  private float _firstMsgBoxDelay = 1f;

  [Header("SE再生から褒め文章音声再生までのディレイ")]
  [SerializeField]
  private float _rateVoiceDelay = 1f;
}

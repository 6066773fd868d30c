/*
 * Pause modal that replaces the base Open and Close without calling them, so it never goes onto
 * the CtrlModal stack. Open activates the object, starts a fade-in that sets CtrlPause.Pausing,
 * and pauses the BGM. Close fades out, and after _endDuration clears Pausing, deactivates and
 * resumes the BGM. FinishAndGameToMenu does the same and then switches to the menu. Each
 * transition calls StopAllCoroutines first, so only one runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pause dialog; Escape acts as Continue while it is active, until End is chosen.
/// </summary>
public class ObjModalPause : ObjModalBase
{
  static private ObjModalPause _instance = null;

  [SerializeField]
	private float _startDuration = 1.0f;
	[SerializeField]
	private float _endDuration = 1.0f;

  // Set by End until the game is left, so neither Continue nor the pause reopened (both on Escape)
  // cancels the way back to the menu.
  private bool _isFinishing = false;

  /// <summary>
  /// The instance is fetched from GameSystem on the first call and cached after that.
  /// </summary>
  static public ObjModalPause GetInstance()
  {
    if (null == _instance) {
      _instance = GameSystem.GetInstance().ObjModalPause;
    }
    return _instance;
  }

  private void Start()
	{
  }

  /// <summary>
  /// Update only runs while the object is active, so Escape maps to Continue only while the pause
  /// is shown.
  /// </summary>
  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      OnClickButtonContinue();
    }
  }

  public override void Open()
  {
    if (_isFinishing) { return; }
    CtrlModal.GetInstance().ChangeActive(true);

    gameObject.SetActive(true);

    StopAllCoroutines();
    StartCoroutine(_open(_startDuration));

    CtrlSound.GetInstance().PauseBGM();
    CtrlSound.GetInstance().PlayPauseStart();
  }

	private IEnumerator _open(float duration)
	{
    CtrlPause.GetInstance().Pausing = true;
    CtrlModal.GetInstance().FadeIn(duration, false);
    // The buttons start animating one frame after the fade-in begins.
    yield return null;
		StartAnimButtons();
		yield return new WaitForSeconds(duration);
	}

  public void OnClickButtonContinue()
  {
    if (_isFinishing) { return; }
    Close();
    CtrlSound.GetInstance().PlayPauseFinish();
  }

  public void OnClickButtonEnd()
  {
    FinishAndGameToMenu();
  }

  public override void Close()
	{
    StopAllCoroutines();
    StartCoroutine(_close(_endDuration));
  }

	private IEnumerator _close(float duration)
	{
    CtrlModal.GetInstance().FadeOut(duration, false);
    yield return new WaitForSeconds(duration);
    CtrlPause.GetInstance().Pausing = false;
    CtrlModal.GetInstance().ChangeActive(false);
    gameObject.SetActive(false);

    CtrlSound.GetInstance().ResumeBGM();
  }

  public void FinishAndGameToMenu()
	{
    _isFinishing = true;
    // Stopping a pending close here keeps it from deactivating the object in the middle of this
    // transition.
    StopAllCoroutines();
    StartCoroutine(_finishAndGameToMenu(_endDuration));
  }

	private IEnumerator _finishAndGameToMenu(float duration)
	{
    CtrlModal.GetInstance().FadeOut(duration, false);
    yield return new WaitForSeconds(duration);
    CtrlPause.GetInstance().Pausing = false;
    CtrlModal.GetInstance().ChangeActive(false);
    gameObject.SetActive(false);

    CtrlSound.GetInstance().ResumeBGM();

		CtrlMenu.GetInstance().IsOrderBlur = true;
    // The flag is cleared before the menu change, so the pause can be opened again later.
    _isFinishing = false;
    CtrlMenu.GetInstance().ChangeGameToMenu();
  }

  protected override void OnEnable()
  {
    base.OnEnable();
  }
}

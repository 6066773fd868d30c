/*
 * Modal with two toggle groups that mirror two saved booleans for adding and deleting auto-check
 * words. OnEnable selects toggle 1 for true and 0 for false, with delays of 0.1 and 0.2. Each
 * click saves at once. Close plays the fades backwards and deactivates the object when the fade
 * completes.
 */
using UnityEngine;

using DG.Tweening;

public class ObjModalSettingAutoCheckWord : ObjModalBase
{
  static private ObjModalSettingAutoCheckWord _instance = null;

  [SerializeField]
	private ObjToggleGroup _toggleGroupAutoCheckWordAdd;
  [SerializeField]
	private ObjToggleGroup _toggleGroupAutoCheckWordDel;

  [SerializeField]
  private DOTweenAnimation _overlayImageFadeAnim;

  static public ObjModalSettingAutoCheckWord GetInstance()
  {
    if (null == _instance) {
      _instance = GameSystem.GetInstance().ObjModalSettingAutoCheckWord;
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
    StopAllCoroutines();
  }

  public override void Close()
  {
    base.Close();

    _overlayImageFadeAnim.DOPlayBackwards();
    GetComponent<CanvasFader>().Play(true, true, _onCompleteFadeout);
  }

  private void _onCompleteFadeout()
  {
    gameObject.SetActive(false);
  }

	protected override void OnEnable()
	{
    base.OnEnable();

    _overlayImageFadeAnim.DORestart(false);
    GetComponent<CanvasFader>().Play(false, true, null);

    {
      int index = 0;
      if (CtrlSaveData.GetInstance().LoadAutoCheckWordAdd()) {
        index = 1;
      }
      // The two groups use staggered selection delays of 0.1 and 0.2.
      _toggleGroupAutoCheckWordAdd.FirstSelectToggle(index, 0.1f);
    }

    {
      int index = 0;
      if (CtrlSaveData.GetInstance().LoadAutoCheckWordDel()) {
        index = 1;
      }
      _toggleGroupAutoCheckWordDel.FirstSelectToggle(index, 0.2f);
    }

    StartAnimButtons();
  }

  public void OnClickAutoCheckWordAdd(int index)
  {
    bool isAutoCheckWordAdd = true;
    // Only index 0 saves false; any other index, not just 1, saves true.
    if (0 == index) {
      isAutoCheckWordAdd = false;
    }
    CtrlSaveData.GetInstance().SaveAutoCheckWordAdd(isAutoCheckWordAdd);
  }

  public void OnClickAutoCheckWordDel(int index)
  {
    bool isAutoCheckWordDel = true;
    if (0 == index) {
      isAutoCheckWordDel = false;
    }
    CtrlSaveData.GetInstance().SaveAutoCheckWordDel(isAutoCheckWordDel);
  }
}

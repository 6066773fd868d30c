/*
 * Category button on the category menu. It reports its stage id, offset when the game is in
 * writing mode. On click it either shows a lock notice or passes its visible label and its id on
 * to the category menu. ObjMenuCategory sets IsLock, then calls StartLock and SetMasterRate to
 * show the lock icon or the mastery slider.
 */
using UnityEngine;

public class ObjMenuButtonCategory : MonoBehaviour
{
    [SerializeField]
    private int _stageId;

    [SerializeField]
    private GameObject _lockIcon;

    [SerializeField]
    private ObjSliderMasterRate _objSlider;

    private bool _isLock;

    public int StageId
    {
        get
        {
            // In writing mode the serialized id is offset by 50000, so 3 becomes 50003. Lock
            // checks and category rates are looked up with this offset value.
            int num = _stageId;
            if (GameSystem.GetInstance().IsModeWriting())
            {
                num += 50000;
            }
            return num;
        }
    }

    public bool IsLock
    {
        get
        {
            return _isLock;
        }
        set
        {
            _isLock = value;
        }
    }

    public void OnClick()
    {
        if (_isLock)
        {
            ObjMsgBoxDefault.GetInstance().OpenMenuCategoryLockInfo();
            return;
        }
        TMPro.TMP_Text mainText = base.transform.FindDeep("mainText", false).GetComponent<TMPro.TMP_Text>();
        CtrlGameUi.GetInstance().SetCategoryLabel(mainText.text);
        GameSystem.GetInstance().ObjMenuCategory.OnClickButtonCategory(StageId);
    }

    public void StartLock(bool isLock)
    {
        if (_lockIcon.activeSelf != isLock)
        {
            _lockIcon.SetActive(isLock);
        }
    }

    public void SetMasterRate(int rate)
    {
        bool sliderAnimation = true;
        if (CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel())
        {
            sliderAnimation = false;
        }
        _objSlider.SetSlider(rate, 0f, sliderAnimation, false);
    }
}

/*
 * Brush-up category button. Clicking clears the category label and forwards the stage id to the
 * category menu, and the new icon is hidden once a brush-up stage has been played.
 */
using UnityEngine;

public class ObjMenuButtonBrashUp : MonoBehaviour
{
    [SerializeField]
    private int _stageId;
    [SerializeField]
    private GameObject _newIcon;

    public int StageId
    {
        get
        {
            // In writing mode 50000 is added to the serialized id; for example, 12 becomes 50012.
            int stageId = _stageId;
            if (GameSystem.GetInstance().IsModeWriting())
            {
                stageId += 50000;
            }
            return stageId;
        }
    }

    public void OnClick()
    {
        CtrlGameUi.GetInstance().SetCategoryLabel(string.Empty);
        GameSystem.GetInstance().ObjMenuCategory.OnClickButtonBrushUp(StageId);
    }

    void OnEnable()
    {
        // The icon is only ever hidden here; this class never shows it again.
        if (CtrlWordDataHistory.GetInstance().IsAlreadyPlayBrushUpStage())
        {
            _newIcon.SetActive (false);
        }
    }

}

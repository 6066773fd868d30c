/*
 * Acts as a catch-all tap area for the writing-mode input: a click on it is resolved to a word
 * object and forwarded to the parent input area's Tap. Init must run before any click, because
 * OnPointerClick uses the stored parent directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjFuzzyTap : MonoBehaviour, IPointerClickHandler
{
    private CtrlInputAreaForWritingMode _parentObj;
    
    public void Init(CtrlInputAreaForWritingMode parentObj)
    {
        _parentObj = parentObj;
    }

    public void Refresh()
    {
        // As the first sibling, this area is drawn beneath its siblings in the UI, so they receive
        // raycast hits before it does.
        transform.SetAsFirstSibling();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector3 worldPos;
        worldPos = eventData.pointerPressRaycast.worldPosition;

        Debug.Log("# OnPointerClick - ObjFuzzyTap worldPosition : " + worldPos);

        var ojw =  _parentObj.GetCorrectObjWordJp ();
        if (null == ojw)
        {
            return;
        }

        // With SROptions.IsForceCorrect set, the tap goes straight to the correct word and the
        // fuzzy lookup is skipped.
        if(SROptions.IsForceCorrect)
        {
            _parentObj.Tap(ojw, worldPos, true);
            return;
        }
        
        // Otherwise CtrlFuzzyTap picks a word object from the correct word and the hit position. A
        // null result leaves the tap ignored.
        var objResult = CtrlFuzzyTap.GetInstance().CalcFuzzyTapObjectFromObjFuzzyTap(ojw, worldPos);

        if (objResult)
        {
            Debug.Log ("# _parentObj.CallFuzzyTap : " + objResult.ObjWord.Text);
            _parentObj.Tap(objResult, worldPos, true);
        }
    }
}

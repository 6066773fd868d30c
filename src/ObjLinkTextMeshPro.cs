/*
 * Opens the link under the pointer when a TextMeshPro text is clicked. The link whose area
 * contains the mouse position is found, and its link ID is passed as a URL to the shared web view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class ObjLinkTextMeshPro : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData e)
	{
		TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
		Vector3 mousePos = Input.mousePosition;
		// A result of -1 means the position lies over no link, so the click is ignored.
		int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, mousePos, text.canvas.worldCamera);

		if (linkIndex == -1)
		{
			return;
		}

		TMP_LinkInfo linkInfo = text.textInfo.linkInfo[linkIndex];

		string url = linkInfo.GetLinkID();
		Debug.Log("[ms020] ObjLinkTextMeshPro  URL : " + url);

		ObjWebView view = ObjWebView.GetInstance ();
		view.Open (url, true, true);
	}
}

using UnityEngine;

/// <summary>
/// Shared wrapper for a main text mesh and an optional sub text; every call that also touches the
/// sub text checks _subTextEnabled first.
/// </summary>
public class ObjWord : MonoBehaviour
{
	[SerializeField] private ObjWordTextMesh _objWordTextMesh;
	[SerializeField] private TMPro.TextMeshPro _textmeshPro;

	bool _subTextEnabled;
	[SerializeField] private ObjWordTextMesh _objWordSubTextMesh;
	[SerializeField] private TMPro.TextMeshPro _subTextmeshPro;

	// ワードインデックス. 
	[SerializeField]
	private int _index = -1;

	/// <summary>
	/// ワードインデックス
	/// </summary>
	public int Index
	{
		get { return _index; }
		set { _index = value; }
	}

	// テキスト. 
	[SerializeField]
	private string _text = string.Empty;

	/// <summary>
	/// ワードのテキスト
	/// </summary>
	public string Text
	{
		get { return _text; }
	}

	/// <summary>
	/// 親となるオブジェクトのリンク
	/// </summary>
	public void LinkParent(GameObject parent) {
		// The word is put on the parent's position before reparenting, so it starts at the parent's
		// origin and the parent stays where it is.
		this.transform.position   = parent.transform.position;
		this.transform.SetParent (parent.transform);
		this.gameObject.SetActive (true);
	}

	public void EnableSubText(bool enable) {
		_subTextEnabled = enable;
		_objWordSubTextMesh.gameObject.SetActive (enable);
	}

	/// <summary>
	/// テキスト情報の設定
	/// </summary>
	public void SetText(string text) {
		// The mesh is rebuilt at once so that ObjWordTextMesh.Init reads the new glyph layout
		// instead of the previous one.
		_textmeshPro.SetText (text);
		_textmeshPro.SetAllDirty ();
		_textmeshPro.havePropertiesChanged = true;
		_textmeshPro.ForceMeshUpdate();
		_objWordTextMesh.Init (_textmeshPro);
		_text				= text;
	}

	public void SetSubText(string text)
	{
		// Setting a sub text always switches it on, so later tag, layer and animation calls
		// include it.
		EnableSubText (true);

		_subTextmeshPro.SetText (text);
		_subTextmeshPro.SetAllDirty ();
		_subTextmeshPro.havePropertiesChanged = true;
		_subTextmeshPro.ForceMeshUpdate();
		_objWordSubTextMesh.Init (_subTextmeshPro);
	}

	/// <summary>
	/// テキスト情報の設定
	/// </summary>
	public void ChangeText(string text)
	{
		// Unlike SetText, this does not call Init again, so it fits only text with the same
		// layout, such as a mask update of equal length.
		_textmeshPro.SetText (text);
		_textmeshPro.SetAllDirty ();
		_textmeshPro.havePropertiesChanged	= true;
		_textmeshPro.ForceMeshUpdate();
		_text = text;
	}

	/// <summary>
	/// アクティブの変更
	/// </summary>
	public void ChangeActive(bool active)
	{
		gameObject.SetActive (active);
		_objWordTextMesh.gameObject.SetActive( active );
		if (_subTextEnabled) {
			_objWordSubTextMesh.gameObject.SetActive (active);
		}
	}

	/// <summary>
	/// タグの変更
	/// </summary>
	public void ChangeTag(string tag)
	{
		_objWordTextMesh.gameObject.tag = tag;
		if (_subTextEnabled) {
			_objWordSubTextMesh.gameObject.tag = tag;
		}
	}

	/// <summary>
	/// レイヤーの変更
	/// </summary>
	public void ChangeLayer(string layer)
	{
		this.gameObject.layer = LayerMask.NameToLayer (layer);
		_objWordTextMesh.gameObject.layer = LayerMask.NameToLayer (layer);
		if (_subTextEnabled) {
			_objWordSubTextMesh.gameObject.layer = _objWordTextMesh.gameObject.layer;
		}
	}

	/// <summary>
	/// タップ移動アニメーションの開始
	/// </summary>
	public void StartTapMoveAnimation()
	{
		_objWordTextMesh.StartTapMoveAnimation ();
		if (_subTextEnabled) {
			_objWordSubTextMesh.StartTapMoveAnimation ();
		}
	}

	/// <summary>
	/// タップ移動アニメーションのリセット
	/// </summary>
	public void ResetTapMoveAnimation()
	{
		_objWordTextMesh.ResetTapMoveAnimation ();
		if (_subTextEnabled) {
			_objWordSubTextMesh.ResetTapMoveAnimation ();
		}
	}

	/// <summary>
	/// フェードアニメーションの開始
	/// </summary>
	public void StartFadeAnimation(bool fadeIn, bool fastFade)
	{
		_objWordTextMesh.StartFadeAnimation (fadeIn, fastFade);
		if (_subTextEnabled) {
			_objWordSubTextMesh.StartFadeAnimation (fadeIn, fastFade);
		}
	}

	/// <summary>
	/// フェードアニメーションのリセット
	/// </summary>
	public void ResetFadeAnimation(byte alpha)
	{
		_objWordTextMesh.ResetFadeAnimation (alpha);
		if (_subTextEnabled) {
			_objWordSubTextMesh.ResetFadeAnimation (alpha);
		}
	}

	public void ClearSubText()
	{
		// Only resets and hides the sub text when it is enabled; when it is off, this does
		// nothing.
		if (_subTextEnabled) {
			_objWordSubTextMesh.ResetTapMoveAnimation ();
			EnableSubText (false);
		}
	}
}

/*
 * Decides which word object a tap counts as, so a tap near the correct word can still select it.
 * One method compares the tap's distance to the correct word with the scaled distance between the
 * tapped and correct words. The other accepts the correct word only within a fixed radius of the
 * tap.
 */
using UnityEngine;

/// <summary>
/// ファジータップ.
/// 高難易度になるほど操作が難しくなる。
/// 慣れてるとユーザの思ってるより反応が悪く、元々はユーザが悪いのだが、改造すべきとの判断で。
/// </summary>
public class CtrlFuzzyTap : MonoBehaviour {

	//------------------
	// define.
	//------------------
	/// <summary>
	/// ファジータップで対象の文字へ変換できる範囲　正解位置からXm
	/// </summary>

	[SerializeField]
	[Header("ファジータップ FuzzyTapのタップ座標からの判定距離" )]
	float _distanceObjFuzzyTapPos = 1.0f;
	public float DistanceObjFuzzyTapPos{ get{ return _distanceObjFuzzyTapPos; } set{ _distanceObjFuzzyTapPos = value; } }

	/// <summary>
	/// ファジータップでじゃないタップ座標とObjWordJpの距離 * 正解の単語ではない係数) < FuzzyTap座標からObjWordJpの距離なら
	/// </summary>
	[SerializeField]
	[Header("ファジータップ ObjWordJpのタップ座標からの判定距離係数" )]
	float _distanceObjWordJpTapPosRate = 0.9f;
	public float DistanceObjWordJpTapPosRate{ get{ return _distanceObjWordJpTapPosRate; } set{ _distanceObjWordJpTapPosRate = value; } }


	/////////////////////////////////////
	// prop.
	/////////////////////////////////////
	public static CtrlFuzzyTap GetInstance() { return GameSystem.GetInstance().CtrlFuzzyTap; }

	////////////////////////////////////
	//public.
	////////////////////////////////////
	/// <summary>
	/// ファジータップの当たり判定を計算する.
	/// タップ座標とhitobjcharの距離ではなくhitobjcharとcorrectobjの距離を求めて.
	/// </summary>
	public ObjWordJp CalcFuzzyTapObject( ObjWordJp tapObj, ObjWordJp correctObj, Vector3 tapPos )
	{
		//正解オブジェとヒットしたオブジェの距離
		var chkDistance = Vector3.Distance( correctObj.transform.position, tapObj.transform.position);
		// With the default 0.9, words 2.0 apart give 1.8. A tap 1.5 from the correct word
		// therefore returns the correct word, while a tap 1.8 or farther keeps the tapped word.
		chkDistance *= _distanceObjWordJpTapPosRate;

		//正解オブジェとアウトオブジェのタップ座標の距離
		var hitDistance = Vector3.Distance( correctObj.transform.position, tapPos );		
		Debug.Log("# CalcFuzzyTapObject charDistance : " + chkDistance + " tapDistance : " + hitDistance);

		//正解オブジェとアウトオブジェのタップ座標の距離
		if( hitDistance < chkDistance )
		{
			//アウトオブジェと入力タップ座標の距離に変換.
			return correctObj;
		}

		return tapObj;
	}

	
	/// <summary>
	/// FuzzyTapの当たり判定を計算する.
	/// 対象となるFuzzyTapのInputChkType.CorrectObjのオブジェクトとタップ座標位置から計算している.
	/// </summary>
	public ObjWordJp CalcFuzzyTapObjectFromObjFuzzyTap( ObjWordJp correctObj, Vector3 tapPos )
	{
		//正解オブジェとタップ座標の距離
		var hitDistance = Vector3.Distance( correctObj.transform.position, tapPos );		
		Debug.Log("# _calcFuzzyTapObjectFromObjFuzzyTap distance : " + hitDistance + " objPos : " + correctObj.transform.position + " tapPos : " + tapPos );
		
		//正解オブジェとタップ座標の距離
		if( hitDistance < _distanceObjFuzzyTapPos )
		{
			//アウトオブジェと入力タップ座標の距離に変換.
			return correctObj;
		}

		// Callers receive null when the tap lies at or beyond the radius, which defaults to 1.0.
		return null;
	}
}

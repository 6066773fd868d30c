using UnityEngine;

/*
 * モードセレクト画面の背景
 */
public class CtrlMovieBg : MonoBehaviour
{
	/*
	 * Use this for initialization
	 */
	void Start()
	{
	}

	/*
	 * Update is called once per frame
	 */
	void Update()
	{
	}
}

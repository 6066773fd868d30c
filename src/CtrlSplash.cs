/*
 * Shows the splash scene while the append and GameSystem scenes load additively, then unloads the
 * splash scene. Both loads start before any waiting, and only the GameSystem load is awaited. The
 * remaining time up to _minSec is then waited, so the splash stays up for at least that long.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class CtrlSplash : MonoBehaviour
{
	[SerializeField] [Header("スプラッシュ最低限の表示秒")] private float _minSec = 2.0f;

	public enum ESceneIndex
	{
		SceneAppend,
		SceneGameSystem,
	}

	/// <summary>
	/// Holds the async load per ESceneIndex; an entry is null when that scene was already loaded.
	/// </summary>
	private AsyncOperation[] _ops = new AsyncOperation[2];

	/// <summary>
	/// Order must match ESceneIndex, because the enum value indexes this array.
	/// </summary>
	private string[] _sceneNames = {
		"SceneAppend"
		, "GameSystem"
	};

	private void Awake()
	{
		Debug.Log ("# CtrlSplash Awake");
		Debug.LogWarning ("# CtrlSplash Awake==============");
	}

	void Start() 
	{
		Debug.Log ("# CtrlSplash Start");
		Debug.LogWarning ("# CtrlSplash Start==============");

		StartCoroutine (_init ());
	}

	private IEnumerator _init()
	{
		Debug.Log ("# CtrlSplash _init");
		Debug.LogWarning ("# CtrlSplash _init==============");

		float checkTime = Time.realtimeSinceStartup;

		// Each nested coroutine returns as soon as its load is started, so both scenes load in
		// parallel.
		yield return _loadStartScene( ESceneIndex.SceneAppend );
		yield return _loadStartScene( ESceneIndex.SceneGameSystem );
		yield return _loadWaitScene( ESceneIndex.SceneGameSystem );

		float diffTime = Time.realtimeSinceStartup - checkTime;

		// Example: loading took 0.5 s, so the wait is 1.5 s. A load longer than _minSec gives a
		// negative wait, which ends at once.
		float duration = _minSec - diffTime;

		Debug.Log( string.Format( "[ms020] diffTime: '{0}' duration: '{1}' ", diffTime, duration ) );

		yield return new WaitForSeconds( duration );
		SceneManager.UnloadSceneAsync(this.gameObject.scene);
	}

	/// <summary>
	/// Loads a scene additively and waits until it finishes, plus one extra frame. It returns at
	/// once if the scene is already valid.
	/// </summary>
	private IEnumerator _loadScene( string sceneName, int index )
	{
		var scene = SceneManager.GetSceneByName( sceneName );

		if (scene.IsValid())
		{
			yield break;
		}

		AsyncOperation op = SceneManager.LoadSceneAsync( sceneName, LoadSceneMode.Additive );
		while (!op.isDone) {
			yield return null;
		}

		yield return null;
	}

	private IEnumerator _loadStartScene( ESceneIndex index )
	{
		string sceneName = _sceneNames[ ( int )index ];

		_ops[ (int)index ] = null;

		var scene = SceneManager.GetSceneByName( sceneName );

		if (scene.IsValid())
		{
			yield break;
		}

		_ops[ (int)index ] = SceneManager.LoadSceneAsync( sceneName, LoadSceneMode.Additive );
	}

	private IEnumerator _loadWaitScene( ESceneIndex index )
	{
		// No operation was stored, because the scene was already loaded, so there is nothing to
		// wait for.
		if(  _ops[ (int)index ]  == null ) yield break;

		while (!_ops[ (int)index ].isDone)
		{
			yield return null;
		}
	}
}

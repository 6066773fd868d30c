/*
 * Keeps one Pool component per prefab, each on a new GameObject of its own, in a static
 * dictionary. GetObjectPool creates pools on demand, PreGeneration fills them up to
 * _preGenerationNum, and GetInstance hands out the first inactive instance or creates one up to
 * _maxInstanceNum. An instance goes back to the pool when its user deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレハブごとのオブジェクトプール.
/// 使い終わったインスタンスは SetActive(false) で返却され、次の GetInstance で再利用される.
/// </summary>
public class Pool : MonoBehaviour
{
	// プレハブ → プール
	private static Dictionary<GameObject, Pool> _pools = new Dictionary<GameObject, Pool>();

	[SerializeField]
	[Header("事前生成数")]
	private int _preGenerationNum = 10;

	[SerializeField]
	[Header("最大生成数(これ以上は生成しないでnullを返す)")]
	private int _maxInstanceNum = 100;

	private GameObject _prefab;
	private List<GameObject> _instances = new List<GameObject>();

	/// <summary>
	/// プレハブのプールを取得する. なければ作る.
	/// </summary>
	public static Pool GetObjectPool( GameObject prefab )
	{
		Pool pool;
		if( _pools.TryGetValue( prefab, out pool ) && pool )
		{
			return pool;
		}

		// 破棄されていた場合も作り直す
		GameObject obj = new GameObject( "Pool_" + prefab.name );
		pool = obj.AddComponent<Pool>();
		pool._prefab = prefab;
		_pools[ prefab ] = pool;
		return pool;
	}

	/// <summary>
	/// 事前にインスタンスを生成して非アクティブで置いておく.
	/// </summary>
	public static void PreGeneration( GameObject prefab, Transform parent )
	{
		Pool pool = GetObjectPool( prefab );
		// This counts every instance, active or not, so calling it again after instances were
		// handed out creates none. Pools are only added by code, so the limits are the field
		// defaults (10 and 100).
		while( pool._instances.Count < pool._preGenerationNum )
		{
			GameObject obj = pool._create( parent, Vector3.zero );
			obj.SetActive( false );
		}
	}

	/// <summary>
	/// 非アクティブなインスタンスを再利用するか新しく生成して、parent の下の pos に置いてアクティブにする.
	/// 最大数まで使用中なら null.
	/// </summary>
	public GameObject GetInstance( Transform parent, Vector3 pos )
	{
		// 破棄されたものは捨てる
		_instances.RemoveAll( x => !x );

		// activeSelf looks only at the instance's own flag, so an instance left active under a
		// hidden parent is still treated as in use.
		foreach( GameObject obj in _instances )
		{
			if( !obj.activeSelf )
			{
				obj.transform.SetParent( parent );
				obj.transform.position = pos;
				obj.SetActive( true );
				return obj;
			}
		}

		// The count is taken after destroyed entries were removed, so destroyed instances free
		// their slots. With the default of 100, the 101st instance in use at once gives null.
		if( _instances.Count >= _maxInstanceNum )
		{
			Debug.LogWarning( "[Pool] " + _prefab.name + " : all " + _maxInstanceNum + " instances are in use" );
			return null;
		}

		GameObject newObj = _create( parent, pos );
		newObj.SetActive( true );
		return newObj;
	}

	private GameObject _create( Transform parent, Vector3 pos )
	{
		GameObject obj = Object.Instantiate( _prefab, pos, Quaternion.identity, parent );
		obj.name = _prefab.name;
		_instances.Add( obj );
		return obj;
	}
}

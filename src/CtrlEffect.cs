/*
 * Spawns the tap, arrow-hit and hint-navigation particle effects. Each creator gets the pool for
 * its serialized prefab from Pool.GetObjectPool and takes an instance placed with the given parent
 * and position. It then moves the particle's transform under the pool's own transform before
 * returning the ParticleSystem.
 */
using UnityEngine;

/// <summary>
/// エフェクト生成Ctrl.
/// </summary>
public class CtrlEffect : MonoBehaviour {

	/// <summary>
	/// エフェクト生成に使うprefabs.
	/// </summary>
	[SerializeField] ParticleSystem _prefabObjEffectparticleTap;
	[SerializeField] ParticleSystem _prefabObjEffectparticleArrowHit;
	[SerializeField] ParticleSystem _prefabObjEffectparticleHintNavi;

	/////////////////////////////////////
	// prop.
	/////////////////////////////////////
	static CtrlEffect _instance = null;
	
	////////////////////////////////////
	//public.
	////////////////////////////////////
	public static CtrlEffect GetInstance()
	{
		if( !_instance )
		{
			_instance = GameObject.Find( "GameSystem" ).GetComponent<CtrlEffect>();
		}
		return _instance;
	}	

	/// <summary>
	/// タップしたときに出るエフェクトを作成する.
	/// </summary>
	public ParticleSystem CreateObjEffectparticleTap( Transform parent, Vector3 pos )
	{
		ParticleSystem _retParam = null;
		Pool pool = Pool.GetObjectPool( _prefabObjEffectparticleTap.gameObject );
		GameObject effectObj = pool.GetInstance(parent,pos);
		// When the pool yields no object, the caller receives null.
		if( null == effectObj )
		{
			return null;
		}

		_retParam = effectObj.GetComponent<ParticleSystem>();

		// On the simple visual level the instance is still returned, but with a particle limit of
		// zero, so it emits nothing.
		if(CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() )
		{
			//低画質設定時には出力しない.
			_retParam.maxParticles = 0;
		}



		// SetParent keeps world position by default, so the effect stays where it was placed while
		// moving under the pool's transform.
		_retParam.transform.SetParent( pool.transform );
		return _retParam;
	}
	/// <summary>
	/// 文字が矢印かなに到達したときのエフェクトの作成.
	/// </summary>
	public ParticleSystem CreateObjEffectparticleArrowHit( Transform parent, Vector3 pos )
	{
		ParticleSystem _retParam = null;
		
		Pool pool = Pool.GetObjectPool( _prefabObjEffectparticleArrowHit.gameObject );
		_retParam = pool.GetInstance(parent,pos).GetComponent<ParticleSystem>();
		
		_retParam.transform.SetParent( pool.transform );
		return _retParam;
	}

	/// <summary>
	/// 矢印ガイドのエフェクトを作成.つぶたーのときのみ.
	/// </summary>
	public ParticleSystem CreateObjEffectparticleHintNavi( Transform parent, Vector3 pos )
	{
		ParticleSystem _retParam = null;
		
		Pool pool = Pool.GetObjectPool( _prefabObjEffectparticleHintNavi.gameObject );
		_retParam = pool.GetInstance(parent,pos).GetComponent<ParticleSystem>();
		
		_retParam.transform.SetParent( pool.transform );
		return _retParam;
	}


}

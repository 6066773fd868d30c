using UnityEngine;

/// <summary>
/// エフェクト用の共通処理
/// </summary>
public class ObjEffect : MonoBehaviour{

    //自動解放したいならTrue。ループやなんやらするならFalse
    [SerializeField]
    private bool _isParticle;

    private ParticleSystem _myParticleSystem;

    void Awake()
    {
        if (_isParticle) _myParticleSystem = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Once a particle system stops playing it deactivates itself, which lets the pool reuse
		// the object.
		if(_isParticle && null != _myParticleSystem && !_myParticleSystem.isPlaying)
        {
            gameObject.SetActive(false);
        }
	}
}

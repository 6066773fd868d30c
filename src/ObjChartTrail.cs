/*
 * Moves a trail and its particle systems along a caller-given path and then fades them out. Play
 * restarts the effect and cuts short any pending clear, and completion of the path tween stops
 * particle emission. Clear stops the trail, then waits out the trail lifetime in a coroutine
 * started on GameSystem before _clear deactivates everything. _coroutine is the shared state:
 * non-null means a clear is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeltaRa.Effects.Trails;
using DG.Tweening;
using ParticlePlayground;

public class ObjChartTrail : MonoBehaviour {
    [SerializeField]
    private DOTweenPath _tweenPath;
    [SerializeField]
    private float _trailSpeedRateAddValueMax = 1.0f;
    [SerializeField]
    private SmoothTrail _trail;
    [SerializeField]
    private PlaygroundParticlesC _particle = null;
    [SerializeField]
    private PlaygroundParticlesC _particleChild = null;
    [SerializeField]
    private PlaygroundParticlesC _particleHeadLight = null;
    private int _particleCount = 0;
    private int _particleChildCount = 0;
    private IEnumerator _coroutine;

    public float TrailSpeedRateAddValueMax
    {
        get { return _trailSpeedRateAddValueMax; }
    }

    /// <summary>
    /// Reads the inspector particle counts once as baselines; Play always scales from these, so
    /// repeated plays never compound the visual-level rate.
    /// </summary>
    void Start () {
        if(0 == _particleCount)
        {
            _particleCount = _particle.particleCount;

        }
        if(0 == _particleChildCount)
        {
            _particleChildCount = _particleChild.particleCount;
        }
    }

    public void Play(Vector3[] paths, float speedRate)
    {
        if(null != _coroutine)
        {
            // The wait runs on GameSystem, so it is stopped there before _clear drops its handle.
            GameSystem.GetInstance().StopCoroutine(_coroutine);
            _clear();
        }

        try
        {
            gameObject.SetActive(true);

            _trail.Emit = true;
            _trail.LifeDecayEnabled(false); // ライフを退避させない

            // Places the object on the first point before the path tween starts; an empty or null
            // array throws here, and the catch only logs it.
            gameObject.transform.position = paths[0];
            // The duration is the inspector path duration divided by speedRate, so 2 s at
            // speedRate 4 runs in 0.5 s; the ease comes from _tweenPath, while the points come
            // from the caller.
            gameObject.transform.DOPath(paths, _tweenPath.duration / speedRate, PathType.CatmullRom, PathMode.Full3D, 10)
                .SetEase(_tweenPath.easeType)
                .OnComplete(_complete);

            _particle.Emit(true);
            _particleChild.Emit(true);
            // Counts are rescaled from the cached baselines and truncated by the cast, so a
            // baseline of 150 at rate 0.5 gives 75, and 3 at rate 0.5 gives 1.
            _particle.particleCount = (int)(_particleCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate);
            _particleChild.particleCount = (int)(_particleChildCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate);

            _particleHeadLight.Emit(true);
            _particle.gameObject.SetActive(true);
        }
        catch(System.Exception e)
        {
            Debug.Log(e);
        }
    }

    private void _complete()
    {
        _stopParticle();
    }

    private void _stopParticle()
    {
        // Emission is switched off only while the main particle object is active, which is the
        // case from Play until _clear.
        if(_particle.gameObject.activeSelf)
        {
            _particle.Emit(false);
            _particleChild.Emit(false);
            _particleHeadLight.Emit(false);
        }
    }

    public void Clear()
    {
        if(!_trail.Emit)
        {
            return; // 無駄な消去命令を避ける
        }

        if(null != _coroutine)
        {
            return; // 二重にクリアしない
        }

        // DOKill(false) stops the path tween without completing it, so _complete does not run and
        // the particles keep emitting until _clear calls _stopParticle.
        gameObject.transform.DOKill(false);

        _trail.Emit = false;

        // Lifeが無くなるまで軌跡が消えないので残った時間だけステージクリア演出を待つ
        _trail.LifeDecayEnabled(true);
        // The wait is the full trail lifetime because decay only starts now; a Lifetime of 1.5
        // makes _clear run 1.5 seconds later.
        float lifeTime = _trail.TrailData.Lifetime;
        _coroutine = _clear(lifeTime);
        GameSystem.GetInstance().StartCoroutine(_coroutine);
    }

    //ステージクリア演出
    private IEnumerator _clear(float duration)
    {
        yield return new WaitForSeconds(duration);
        _clear();
        yield break;
    }

    private void _clear()
    {
        _stopParticle();
        _particle.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // Clearing the handle lets the next Clear start a new wait and tells Play that there is
        // nothing to cancel.
        _coroutine = null;
    }
}

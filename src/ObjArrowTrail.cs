/*
 * Loops an arrow along a DOTween path with a pooled trail unit attached. Play starts the path and
 * takes a fresh trail unit from the pool with emission on. OnCOmplete plays a hit particle at the
 * arrow's position and starts a coroutine that stops emission, waits _intervalWaitTime,
 * deactivates the unit, rewinds the path and plays again. Stop ends that loop and resets the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObjArrowTrail : MonoBehaviour{
    [SerializeField]
    private DOTweenPath _tweenPath;
    [SerializeField]
    private GameObject _childPrefabObj = null;
    private GameObject _childTrailUnit = null;
    [SerializeField]
    private float _intervalWaitTime = 1.0f;

    void Start(){
        Play();
    }

    void Update(){
    }

    public void Play(){
        _tweenPath.DOPlay();
        _createChild();
    }

    private void _createChild(){
        // 子のオブジェクトの生成
        Pool objPool = Pool.GetObjectPool(_childPrefabObj);
        _childTrailUnit = objPool.GetInstance(gameObject.transform, Vector3.zero);
        MeltaRa.Effects.Trails.SmoothTrail childTrail = _childTrailUnit.GetComponent<MeltaRa.Effects.Trails.SmoothTrail>();
        childTrail.Emit = true;
    }

    private void _stopChild()
    {
        if (_childTrailUnit)
        {
            Debug.Log("_stopChild");
            MeltaRa.Effects.Trails.SmoothTrail childTrail = _childTrailUnit.GetComponent<MeltaRa.Effects.Trails.SmoothTrail>();
            childTrail.Emit = false;
        }
    }

    private void _removeChild()
    {
        if (_childTrailUnit)  // 一発ではnullにならないのでifで
        {
            Debug.Log("_removeChild");
            // Deactivates the unit rather than destroying it, and clearing the field turns later
            // calls to this method and _stopChild into no-ops.
            _childTrailUnit.SetActive(false);
            _childTrailUnit = null;
        }
    }


    public void Stop(){
        // A completion wait still running would play the path again after the stop.
        StopAllCoroutines();
        _tweenPath.DOPause();
        _tweenPath.DORewind();
        _removeChild();
    }

    public void OnCOmplete()
    {
        Debug.Log("_onComplete 0");

        // The hit particle is created at the arrow's position at completion time and then
        // activated and started explicitly.
        ParticleSystem effect = CtrlEffect.GetInstance().CreateObjEffectparticleArrowHit(null, transform.position);
        effect.gameObject.SetActive(true);
        effect.Play();

        StartCoroutine(_onComplete(_intervalWaitTime));
    }
    private IEnumerator _onComplete(float duration)
    {
        Debug.Log("_onComplete 1");
        // Emission stops first, and the unit is deactivated only after the wait, so it stays
        // active for _intervalWaitTime seconds after emission ends.
        _stopChild();
        yield return new WaitForSeconds(duration);

        Debug.Log("_onComplete 2");
        _removeChild();

        // Rewinding before Play restarts the path from its beginning, and Play creates a new trail
        // unit because the old one was just removed.
        _tweenPath.DORewind();
        Play();
        Debug.Log("_onComplete 3");
        yield break;
    }
}

/*
 * Moves a trail object along given points and hides it after _lifeTime seconds, whatever the move
 * duration. MoveStart follows a quadratic Bezier through the first three points, driven by an
 * iTween value running from 0 to 1. MoveStartDOTween follows every point as a Catmull-Rom path,
 * and MoveLine goes straight to a target.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ObjTrail : MonoBehaviour
{
    [SerializeField]
    private float _lifeTime;

    private List<Vector3> _paths;

    public List<Vector3> Paths
    {
        get { return _paths; }
    }

    void Awake()
    {
        _paths = new List<Vector3>();
    }

	void Start ()
    {
	}
	
	void Update ()
    {
	}

    private void Delete()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 移動開始
    /// </summary>
    public void MoveStart(float duration, Vector3[] paths, iTween.EaseType easeType)
    {
        _paths.Clear();
        _paths.AddRange(paths);
        // The hide is scheduled by method name. If _lifeTime is shorter than the move duration,
        // the trail disappears mid-flight.
        Invoke("Delete", _lifeTime);
        // iTween calls _moveUpdate by name on this object each frame with the eased value t.
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "time", duration,
            "easetype", easeType,
            "onUpdate", "_moveUpdate",
            "onupdatetarget", this.gameObject
        ));
    }

    void _moveUpdate(float t)
    {
        Vector3 currentPosition = this.gameObject.transform.position;
        Vector3 point0 = _paths[0];
        Vector3 point1 = _paths[1];
        Vector3 point2 = _paths[2];
        // Quadratic Bezier: at t = 0.5 the position is 0.25·p0 + 0.5·p1 + 0.25·p2. Only the first
        // three points are used, so at least three are required.
        currentPosition = (1 - t) * (1 - t) * point0 + (2 * t) * (1 - t) * point1 + t * t * point2;
        this.gameObject.transform.position = currentPosition;
    }

    public void MoveStartDOTween(float duration, Vector3[] paths, Ease easeType)
    {
        _paths.Clear();
        _paths.AddRange(paths);
        Invoke("Delete", _lifeTime);
        // The path is started directly from the argument; _paths keeps a copy for callers reading
        // Paths.
        this.gameObject.transform.DOPath(paths, duration, PathType.CatmullRom).SetEase(easeType);
    }

    public void MoveLine(Vector3 targetPos, float duration, Ease ease)
    {
        this.transform.DOMove(targetPos, duration).SetEase(ease);
        Invoke("Delete", _lifeTime);
    }
}

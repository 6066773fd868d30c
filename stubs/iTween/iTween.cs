// Stand-in for iTween: ValueTo tweens a number from "from" to "to" over "time" seconds of game time
// (after "delay"), eased by "easetype", calling the "onupdate" method (with the value) on
// "onupdatetarget" each frame and the "oncomplete" method on "oncompletetarget" (default: the tweened
// object) at the end. Each tween is an iTween component on the tweened object; Stop removes them.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutCubic,
	}

	private Hashtable _args;
	private float _from;
	private float _to;
	private float _time;
	private float _delay;
	private EaseType _easeType;
	private float _elapsed;
	private bool _stopped;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		}
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			lower[((string)e.Key).ToLowerInvariant()] = e.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween._args = lower;
		tween._from = Convert.ToSingle(lower["from"]);
		tween._to = Convert.ToSingle(lower["to"]);
		tween._time = lower.ContainsKey("time") ? Convert.ToSingle(lower["time"]) : 1f;
		tween._delay = lower.ContainsKey("delay") ? Convert.ToSingle(lower["delay"]) : 0f;
		tween._easeType = lower.ContainsKey("easetype") ? (EaseType)lower["easetype"] : EaseType.easeOutCubic;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponentsInChildren<iTween>(true))
		{
			if (tween.gameObject != target)
			{
				continue;
			}
			tween._stopped = true;
			Destroy(tween);
		}
	}

	private void Update()
	{
		if (_stopped)
		{
			return;
		}
		float dt = Time.deltaTime;
		if (_delay > 0f)
		{
			_delay -= dt;
			if (_delay > 0f)
			{
				return;
			}
			dt = -_delay;
		}
		_elapsed += dt;
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		float value = _from + (_to - _from) * _ease(t);
		_call("onupdate", "onupdatetarget", value);
		if (t >= 1f)
		{
			_stopped = true;
			_call("oncomplete", "oncompletetarget", null);
			Destroy(this);
		}
	}

	private float _ease(float t)
	{
		switch (_easeType)
		{
			case EaseType.easeOutCubic:
				t -= 1f;
				return t * t * t + 1f;
			default:
				return t;
		}
	}

	// Sends the named method to the target object's components, as iTween does.
	private void _call(string methodKey, string targetKey, object value)
	{
		string method = _args[methodKey] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject target = _args[targetKey] as GameObject;
		if (target == null)
		{
			target = gameObject;
		}
		target.SendMessage(method, value);
	}
}

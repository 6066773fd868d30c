// Stand-in for CRI ADX2's CriAtomSource: a sound source that keeps its settings and playbacks and logs
// each cue it plays. Without ACB data every cue lasts CueLengthSeconds of unscaled game time (a looping
// source never ends); Pause holds the clock; status is Playing until the last playback ends.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status
	{
		Playing,
		PlayEnd,
	}

	public const float CueLengthSeconds = 60f;

	private static uint _nextPlaybackId = 1;

	private bool _playing;
	private float _endTime;
	private bool _paused;
	private float _pausedAt;

	public string cueSheet { get; set; }
	public bool loop { get; set; }
	public bool use3dPositioning { get; set; }
	public float pan3dAngle { get; set; }
	public float pitch { get; set; }
	public float volume { get; set; } = 1f;

	public Status status
	{
		get
		{
			if (!_playing)
			{
				return Status.PlayEnd;
			}
			if (!loop && !_paused && Time.realtimeSinceStartup >= _endTime)
			{
				_playing = false;
				return Status.PlayEnd;
			}
			return Status.Playing;
		}
	}

	public CriAtomExPlayback Play(int cueId)
	{
		// The newest playback ends last, so it sets when the source falls silent.
		float now = Time.realtimeSinceStartup;
		_endTime = now + CueLengthSeconds;
		_playing = true;
		if (_paused)
		{
			_pausedAt = now;
		}
		Debug.Log("[CRI] play cue " + cueId + " (" + cueSheet + ") volume " + volume.ToString("0.###")
			+ " pitch " + pitch.ToString("0.###") + " pan " + pan3dAngle.ToString("0.#") + (loop ? " loop" : string.Empty));
		return new CriAtomExPlayback(_nextPlaybackId++);
	}

	public void Stop()
	{
		if (_playing)
		{
			Debug.Log("[CRI] stop (" + cueSheet + ")");
		}
		_playing = false;
	}

	public void Pause(bool sw)
	{
		if (sw == _paused)
		{
			return;
		}
		float now = Time.realtimeSinceStartup;
		if (sw)
		{
			_pausedAt = now;
		}
		else
		{
			_endTime += now - _pausedAt;
		}
		_paused = sw;
		Debug.Log("[CRI] " + (sw ? "pause" : "resume") + " (" + cueSheet + ")");
	}
}

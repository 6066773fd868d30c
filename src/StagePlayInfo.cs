/*
 * Per-stage record of play statistics with public fields and no logic, so callers fill in and read
 * every value themselves.
 */
using UnityEngine;

public class StagePlayInfo {
	public bool _isLoad;

	public int _stageId;
	public int _categoryId;
	public int _playCount;
	public int _highScore;
	public int _masterRate;
	public int[] _scoreHistory;
	public int[] _tryCounts;
	public int[] _goodCounts;
	public int[] _normalCounts;
	public int[] _badCounts;
	public string _lastPlayDate;
}

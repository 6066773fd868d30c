/*
 * Holds the static state behind the debug-panel properties, with static getters that let other
 * code read it without going through Current. The panel's setters write these fields and gameplay
 * code reads them back. Every flag starts false, the score values start at 0 and the tuning value
 * at 1.0.
 */
using UnityEngine;
using SRF;
using DG.Tweening;

public partial class SROptions
{
	/// <summary>
	/// Empty because the state is static and shared by every instance.
	/// </summary>
	public SROptions ()
	{
	}

	#region You are about to obfuscate the above class

	private static bool _isForceLockCategoryOff = false;
	private static bool _isForceLockStageOff = false;
	private static int _startScoreNum = 0;
	private static int _startScore = 0;

	public static bool IsForceLockCategoryOff {
		get {
			return _isForceLockCategoryOff; 
		}
	}

	public static bool IsForceLockStageOff {
		get {
			return _isForceLockStageOff; 
		}
	}

	/// <summary>
	/// Returns the value last set through the StartScoreNum panel entry.
	/// </summary>
	public static int GetStartScoreNum ()
	{
		return _startScoreNum;
	}

	public static int GetStartScore ()
	{
		return _startScore;
	}

	//単語シャッフル禁止フラグ
	private static bool _isQuestionEnWordShuffleDisable = false;

	public static bool IsQuestionEnWordShuffleDisable {
		get {
			return _isQuestionEnWordShuffleDisable; 
		}
	}

	//単語シャッフル禁止フラグ
	private static bool _isQuestionJpWordShuffleDisable = false;

	public static bool IsQuestionJpWordShuffleDisable {
		get {
			return _isQuestionJpWordShuffleDisable; 
		}
	}

	//制限時間ループフラグ
	private static bool _isGameTimeLoopEnable = false;

	public static bool IsGameTimeLoopEnable {
		get {
			return _isGameTimeLoopEnable; 
		}
	}

	//正解時の挙動の強制化
	private static bool _isForceCorrect = false;

	public static bool IsForceCorrect {
		get {
			return _isForceCorrect; 
		}
	}


	private static int _adWidth = 320;
	private static int _adHeight = 80;
	//広告の強制表示フラグ
	private static bool _isAdForceDisplay = false;

	public static bool IsAdForceDisplay {
		get {
			return _isAdForceDisplay; 
		}
	}

	//writingモードの場合、肩から上を打ち鳴らす時は音を高音に変える
	private static bool _isSoundSePicthUpJpShotForWritingMode = false;

	public static bool IsSoundSePicthUpJpShotForWritingMode {
		get {
			return _isSoundSePicthUpJpShotForWritingMode; 
		}
	}

	//調整用変数
	private static float _valueTmpParam0 = 1.0f;

	/// <summary>
	/// Starts at 1.0 and changes only through the TmpParam0 panel entry.
	/// </summary>
	public static float ValueTmpParam0 {
		get {
			return _valueTmpParam0; 
		}
	}

	#endregion
}

/*
 * Computes the moment 24 hours after the saved first-play time and reports it either as a
 * formatted string or as an availability flag.
 */
using UnityEngine;
using System;

/// <summary>
/// 初回プレイから24時間有料試験解放まで
/// </summary>
public class CtrlExamFreeFirstDate {
	// 実機動作時間とセーブデータやらのDateの仕様がわからないので.
	// いい方法思いつくまで時間込みの時間は屈指しない&永続セーブは残機時間のみ.
	
	/// <summary>
	/// 初回プレイから24時間後を計算した値を返す(時間)
	/// </summary>
	static DateTime getLimitExamFreeFirstDateTime()
	{
		// 初回プレイ時間取得
		string firstPlayDateTimeStr = CtrlSaveData.GetInstance().LoadFirstPlayDateTime();
		// DateTime.Parse uses the current culture and throws FormatException on text it cannot
		// read.
		DateTime firstPlayDateTime = System.DateTime.Parse(firstPlayDateTimeStr);

		// 時間数
		int hours = 24;
		
		// タイムアップ時間を生成
		return firstPlayDateTime.AddHours(hours);
	}
	
	/// <summary>
	/// 制限日時になっているかどうか
	/// </summary>
	public static bool IsAvalableExamFreeFirstDate( )
	{
		try{
			DateTime timeupDateTime = getLimitExamFreeFirstDateTime();
			if( timeupDateTime < System.DateTime.Now )
			{
				// 24時間を超えればアウト.
				return false;
			}
		}
		// 不正な日付でも起動するようにしておく.
		catch(Exception e)
		{
			// A load or parse failure is only logged, and the method then returns false like the
			// other paths.
			Debug.Log(e);
		}

		
		// 常に無効扱い.
		return false;
	}
	
	/// <summary>
	/// 制限日時を文字列で取得する
	/// </summary>
	public static string GetLimitExamFreeFirstDate( )
	{
		DateTime timeupDateTime = getLimitExamFreeFirstDateTime();
		return CtrlDateTime.GetInstance().GetYYYYMMddHHmmssStr(timeupDateTime);
	}



}

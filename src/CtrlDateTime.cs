using UnityEngine;
using System;

/// <summary>
/// 日時関連の管理？
/// </summary>
public class CtrlDateTime: MonoBehaviour
{

	//--------------------
	// prop
	//--------------------

	static CtrlDateTime _instance = null;
	public static CtrlDateTime GetInstance()
	{
		if( !_instance )
		{
			_instance = GameObject.Find( "GameSystem" ).GetComponent<CtrlDateTime>();
		}
		return _instance;
	}

	//--------------------
	// public
	//--------------------
	/// <summary>
	/// 引数の日付間の時間差(秒)を求める.
	/// </summary>
	public int GetDiffSecond( DateTime baseDate, DateTime targetDate)
	{
		// The arguments are ordered first, so the result is never negative whichever date comes
		// first.
		DateTime largerDate = baseDate;
		DateTime smallerDate = targetDate;
		
		if( smallerDate > largerDate )
		{
			largerDate = targetDate;
			smallerDate = baseDate;
		}
		TimeSpan timeSpan = largerDate - smallerDate;
		// The cast truncates toward zero: 90.9 seconds gives 90.
		return (int)timeSpan.TotalSeconds;
	}

	/// <summary>
	/// 引数の日付間の時間差(秒)を求める.basDateは現在時刻を利用する.
	/// </summary>
	public int GetDiffSecond( DateTime targetDate )
	{
		return GetDiffSecond(System.DateTime.Now,targetDate);

	}

	public string GetSecondToTimeStr( DateTime targetDate ){
		DateTime baseDate = System.DateTime.Now;
		
		// Signed difference. A past target gives negative parts, and each negative part is printed
		// with its own minus sign.
		return GetSecondToTimeStr(targetDate - baseDate);
	}

	public string GetSecondToTimeStr( TimeSpan deltaTime ){
		Utility.ResetStringBuilder();
		// Only the Minutes and Seconds components are shown, so 1h02m03s displays as "02:03".
		Utility.AppendStringBuilder(deltaTime.Minutes.ToString("D2"));
		Utility.AppendStringBuilder(":");
		Utility.AppendStringBuilder(deltaTime.Seconds.ToString("D2"));
		// Returns text from the shared Utility builder, so read it before the next builder call.
		return Utility.GetStringBuilder();
	}

	/// <summary>
	/// 引数の日付が日をまたいでいるか日の値で調べる.
	/// true : またいでいる
	/// false: またいでいない
	/// </summary>
	public bool CheckDifferenceDay( DateTime baseDate, DateTime targetDate)
	{
		// Compares the calendar date: Jan 5 and Feb 5 give true, 9:00 and 23:00 of one day false.
		return (baseDate.Date == targetDate.Date)?false:true;
	}

	/// <summary>
	/// 引数の日付が日をまたいでいるか調べる.
	/// true : またいでいる
	/// false: またいでいない
	/// </summary>
	public bool CheckDifferenceDay( DateTime targetDate )
	{
		return CheckDifferenceDay(System.DateTime.Now,targetDate);
	}

	/// <summary>
	/// 引数の(日時型)から指定日数を加算する.
	/// </summary>
	public DateTime AddDay( DateTime targetDate, int days)
	{
		return targetDate.AddDays(days);
	}

	/// <summary>
	/// 引数の(日時型)から指定秒数を加算する.
	/// </summary>
	public DateTime AddSeconds( DateTime targetDate, int sec)
	{
		return targetDate.AddSeconds(sec);
	}

	public string GetYYYYMMddHHmmssStr(DateTime targetDate){
		// Minute precision only, no seconds.
		return targetDate.ToString ("yyyy/MM/dd HH:mm");
	}

}

using UnityEngine;
using System;
using System.Text;

/// <summary>
/// 共通ユーティリティ.
/// 文字列生成はGCを減らすため、共有のStringBuilderと文字バッファを使い回す。
/// 共有なので、Reset から GetStringBuilder までの間に他の呼び出しを挟まないこと。
/// </summary>
public static class Utility
{
	//--------------------------------------------------------------------------
	// StringBuilder
	//--------------------------------------------------------------------------

	// 文字バッファの長さ(最長の単語が収まる長さ).
	private const int StringCharArrayLength = 128;

	private static StringBuilder _stringBuilder = new StringBuilder( 1024 );
	private static char[] _stringCharArray = new char[ StringCharArrayLength ];

	/// <summary>
	/// 共有StringBuilderを空にする.
	/// </summary>
	public static void ResetStringBuilder()
	{
		_stringBuilder.Length = 0;
	}

	public static void AppendStringBuilder( string value )
	{
		_stringBuilder.Append( value );
	}

	public static void AppendStringBuilder( char value )
	{
		_stringBuilder.Append( value );
	}

	/// <summary>
	/// 文字列を追加し、newLine が true なら改行を付ける.
	/// </summary>
	public static void AppendStringBuilder( string value, bool newLine )
	{
		_stringBuilder.Append( value );
		if( newLine )
		{
			_stringBuilder.Append( '\n' );
		}
	}

	/// <summary>
	/// 文字配列の start から length 文字を追加する.
	/// </summary>
	public static void AppendStringBuilder( char[] value, int start, int length )
	{
		_stringBuilder.Append( value, start, length );
	}

	public static void ReplaceStringBuilder( string oldValue, string newValue )
	{
		_stringBuilder.Replace( oldValue, newValue );
	}

	/// <summary>
	/// 共有StringBuilderの内容を新しい文字列で返す.
	/// </summary>
	public static string GetStringBuilder()
	{
		return _stringBuilder.ToString();
	}

	//--------------------------------------------------------------------------
	// 文字バッファ
	//--------------------------------------------------------------------------

	public static void SetStringCharArray( char c, int index )
	{
		_stringCharArray[ index ] = c;
	}

	public static char[] GetStringCharArray()
	{
		return _stringCharArray;
	}

	//--------------------------------------------------------------------------
	// ビットフラグ
	//--------------------------------------------------------------------------

	/// <summary>
	/// flags の bit 番目が立っているか.
	/// </summary>
	public static bool CheckFlag( int flags, int bit )
	{
		return 0 != ( flags & ( 1 << bit ) );
	}

	/// <summary>
	/// flags の bit 番目を on に応じて立てた/落とした値を返す.
	/// </summary>
	public static int SetFlag( int flags, int bit, bool on )
	{
		if( on )
		{
			return flags | ( 1 << bit );
		}
		return flags & ~( 1 << bit );
	}

	//--------------------------------------------------------------------------
	// 角度・座標 (XY平面、度数法)
	//--------------------------------------------------------------------------

	/// <summary>
	/// from から to へ向かう線の角度(度). X軸正方向が0、反時計回り.
	/// </summary>
	public static float Get2PointBetweenAngle( Vector3 from, Vector3 to )
	{
		return Mathf.Atan2( to.y - from.y, to.x - from.x ) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// center から angleDeg 方向へ distance 離れた位置. Z は center のまま.
	/// </summary>
	public static Vector3 GetCenter2RotPos( Vector3 center, float angleDeg, float distance )
	{
		double rad = angleDeg * Math.PI / 180.0;
		float x = center.x + (float)Math.Cos( rad ) * distance;
		float y = center.y + (float)Math.Sin( rad ) * distance;
		return new Vector3( x, y, center.z );
	}
}

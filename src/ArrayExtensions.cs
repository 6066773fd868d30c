using UnityEngine;

/// <summary>
/// 配列の拡張メソッド.
/// </summary>
public static class ArrayExtensions
{
	/// <summary>
	/// 配列をその場でシャッフルし(Fisher-Yates)、同じ配列を返す.
	/// </summary>
	public static T[] Shuffle<T>( this T[] array )
	{
		for( int i = array.Length - 1; i > 0; --i )
		{
			// 0..i から1つ選んで i と入れ替える
			int j = Random.Range( 0, i + 1 );
			T tmp = array[ i ];
			array[ i ] = array[ j ];
			array[ j ] = tmp;
		}
		return array;
	}
}

/*
 * Write stores each StagePlayInfo field under a tag built from its stage id. Read rebuilds the
 * same tags from the _stageId already set on the target object, so that id must be filled in
 * before reading. A missing tag, a null array or a null date string leaves the target's current
 * value, which therefore acts as the default.
 */
using UnityEngine;

/// <summary>
/// Easy Save 2 のユーザー型: StagePlayInfo を保存・読み込みする.
/// ステージごとに "StagePlayInfo<ステージID>_<フィールド名>" のタグで1フィールド1レコード書くので、
/// 1ステージ分の Write はそのステージのレコードだけを置き換え、ファイルの他のタグはそのまま残る.
/// Read は info._stageId のレコードを探して読む. _isLoad は保存せず、読めたら true にする.
/// </summary>
public class ES2UserType_StagePlayInfo : ES2Type
{
	private const string TagPrefix = "StagePlayInfo";

	public override void Write( object data, ES2Writer writer )
	{
		StagePlayInfo info = (StagePlayInfo)data;
		// For stage 3 the header is "StagePlayInfo3", giving tags such as
		// "StagePlayInfo3_highScore".
		string tag = _getTagHeader( info._stageId );

		writer.Write( info._stageId, tag + "_stageId" );
		writer.Write( info._categoryId, tag + "_categoryId" );
		writer.Write( info._playCount, tag + "_playCount" );
		writer.Write( info._highScore, tag + "_highScore" );
		writer.Write( info._masterRate, tag + "_masterRate" );
		writer.Write( info._scoreHistory, tag + "_scoreHistory" );
		writer.Write( info._tryCounts, tag + "_tryCounts" );
		writer.Write( info._goodCounts, tag + "_goodCounts" );
		writer.Write( info._normalCounts, tag + "_normalCounts" );
		writer.Write( info._badCounts, tag + "_badCounts" );
		writer.Write( info._lastPlayDate, tag + "_lastPlayDate" );
	}

	/// <summary>
	/// c._stageId のレコードを読む. 保存されていないステージは何も変えない(_isLoad は false のまま).
	/// </summary>
	public override void Read( ES2Reader reader, object c )
	{
		StagePlayInfo info = (StagePlayInfo)c;
		string tag = _getTagHeader( info._stageId );

		// The _stageId record marks that this stage was written at all. Its value is not read
		// back, since it already equals info._stageId.
		if( !reader.TagExists( tag + "_stageId" ) )
		{
			return;
		}

		// Each field falls back on its own, so a record missing one field still loads the others.
		info._categoryId = _readInt( reader, tag + "_categoryId", info._categoryId );
		info._playCount = _readInt( reader, tag + "_playCount", info._playCount );
		info._highScore = _readInt( reader, tag + "_highScore", info._highScore );
		info._masterRate = _readInt( reader, tag + "_masterRate", info._masterRate );
		info._scoreHistory = _readIntArray( reader, tag + "_scoreHistory", info._scoreHistory );
		info._tryCounts = _readIntArray( reader, tag + "_tryCounts", info._tryCounts );
		info._goodCounts = _readIntArray( reader, tag + "_goodCounts", info._goodCounts );
		info._normalCounts = _readIntArray( reader, tag + "_normalCounts", info._normalCounts );
		info._badCounts = _readIntArray( reader, tag + "_badCounts", info._badCounts );
		if( reader.TagExists( tag + "_lastPlayDate" ) )
		{
			string lastPlayDate = reader.Read<string>( tag + "_lastPlayDate" );
			if( null != lastPlayDate )
			{
				info._lastPlayDate = lastPlayDate;
			}
		}
		// Set only after the marker tag was found, even when every other field fell back to its
		// current value.
		info._isLoad = true;
	}

	private static string _getTagHeader( int stageId )
	{
		// There is no separator before the id: "StagePlayInfo1" is a prefix of "StagePlayInfo12",
		// but the "_" that follows keeps full tags such as "StagePlayInfo1_playCount" and
		// "StagePlayInfo12_playCount" distinct.
		return TagPrefix + stageId.ToString();
	}

	private static int _readInt( ES2Reader reader, string tag, int defaultValue )
	{
		if( !reader.TagExists( tag ) )
		{
			return defaultValue;
		}
		return reader.Read<int>( tag );
	}

	// 保存されていなければ(null も)今の配列のまま
	private static int[] _readIntArray( ES2Reader reader, string tag, int[] defaultValue )
	{
		if( !reader.TagExists( tag ) )
		{
			return defaultValue;
		}
		int[] value = reader.Read<int[]>( tag );
		if( null == value )
		{
			return defaultValue;
		}
		return value;
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leaderboard front end: scores are sent and rankings requested through CtrlTTS, and the result is
/// read back from RankRecordArray.
/// </summary>
public class CtrlRankingBackend : MonoBehaviour
{
    public const string FirebaseDatabaseUrl = "https://ranking-db.example/";
    private const string kDataBaseName = "Leaders";
    private long _currentRankNumber;
    private RankRecord[] _rankRecordArray = null;
    // The top list's rows, kept until the rank reply has come.
    private RankRecord[] _topRankRecords = null;

    public long LimitScoreValue = 200000;
    static CtrlRankingBackend _instance = null;

    public static CtrlRankingBackend GetInstance()
    {
        // When no instance is cached, falls back to the component held by GameSystem without
        // caching it, so each call repeats the lookup.
        if(!_instance)  return GameSystem.GetInstance().CtrlRankingBackend;
        return _instance;
    }


    //========================================================================
    // Property
    //========================================================================
    public CtrlRankingBackend.RankRecord[] RankRecordArray
    {
        get { return _rankRecordArray; }
    }

    //========================================================================
    // Function
    //========================================================================
    public void Init()
    {
    }

    public long GetCurrentRank()
    {
        return _currentRankNumber;
    }

    // ランキング送信
    public void SendRanking(int score)
    {
        // Uses the leader name kept in save data, so the sent name follows whatever was last
        // saved.
        SendRanking(score, CtrlSaveData.GetInstance().LoadLeadersName());
    }

    public void SendRanking(int score, string name)
    {
        // A score of zero is never sent; _sendScore also drops negative scores.
        if(score==0) return;

        _sendScore(score, name);//ランキング送信

    }

    public void RequestRanking()
    {
        _rankRecordArray = null;
        _topRankRecords = null;
        _requestRankingData();
    }

    /// <summary> The game server's answer to the rank request: the 1-based rank, or 0 when not ranked. </summary>
    public void SetRequestRankingResult(long rank)
    {
        _currentRankNumber = rank;
        _rankRecordArray = _topRankRecords ?? new RankRecord[0];
    }

    /// <summary>
    /// The game server's top list (role id to score, best first): one record a row; the player's own
    /// row carries the name saved for the ranking.
    /// </summary>
    public void SetRankRecords(Dictionary<int, int> scores)
    {
        List<RankRecord> records = new List<RankRecord>();
        foreach (KeyValuePair<int, int> row in scores)
        {
            RankRecord record = new RankRecord();
            record.key = row.Key.ToString();
            record.score = row.Value;
            record.rank = records.Count + 1;
            record.mine = row.Key == CtrlTTS.GetInstance().GetPlayerId;
            record.name = record.mine ? CtrlSaveData.GetInstance().LoadLeadersName() : string.Empty;
            records.Add(record);
        }
        _topRankRecords = records.ToArray();
        // After the rank reply the list reads the rows at once.
        if (_rankRecordArray != null) _rankRecordArray = _topRankRecords;
    }

    public bool IsRequestRanking()
    {
        // True once the game server's rank reply has set _rankRecordArray.
        if(_rankRecordArray!=null) return true;
        return false;
    }

    public bool IsCreateDataRanking()
    {
        return true;
    }

    public bool IsInitializeFirebase()
    {
        return true;
    }

    //========================================================================
    // Privete Funciton
    //========================================================================
    void _sendScore(int score, string name)
    {
        if(0>=score) return;

        CtrlTTS.GetInstance().SendRankScore(score, name);
    }


    void _requestRankingData()
    {
        Debug.LogError("_requestRankingData");
        CtrlTTS.GetInstance().RequestRank();
    }

    public void CreateRankingData()
    {
        // Stops every coroutine running on this component, not only ranking ones.
        StopAllCoroutines();
    }

    public struct RankRecord
    {
        public string key;
        public string name;
        public long score;
        public long rank;
        public bool mine;
    }
}

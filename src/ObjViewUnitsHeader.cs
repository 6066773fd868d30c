/*
 * Handles the header of the word list view. On enable it shows or hides the voice icon according
 * to the saved setting. Its two debug buttons check or uncheck every listed word through
 * _checkWordAddDelAll. That method picks the history stage and counts the checked words. It then
 * adds or deletes a history entry for each view item and sets its _checkEnable flag, and counts
 * again after clearing the history cache. Both buttons log the before and after counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjViewUnitsHeader : MonoBehaviour
{
    /// <summary>
    /// 音声読み上げアイコン
    /// </summary>
    [SerializeField]
    private GameObject _objMenuViewUnitsCelIconVoice = null;

    /// <summary>
    /// [Debug]全単語にチェックをつける
    /// </summary>
    [SerializeField]
    [Header("[Debug]全単語にチェックをつける")]
    private GameObject _buttonCheckWordAddAll = null;

    /// <summary>
    /// [Debug]全単語のチェックを外す
    /// </summary>
    [SerializeField]
    [Header("[Debug]全単語のチェックを外す")]
    private GameObject _buttonCheckWordDelAll = null;

    void Awake()
    {
    }

    void OnEnable ()
    {
        // アイコンボイスが有効なら表示
        if (CtrlSaveData.GetInstance().LoadIconVoice())
        {
            // Evaluated on every enable, so a changed setting appears the next time the header is
            // shown.
            _objMenuViewUnitsCelIconVoice.SetActive(true);
        }
        else
        {
            _objMenuViewUnitsCelIconVoice.SetActive(false);
        }
    }

    /// <summary>
    /// [Debug]単語表示メニューヘッダーのボタン処理(全単語にチェックをつける)
    /// </summary>
    public void OnClickButtonCheckWordAddAll()
    {
        // 入れ替え前の情報
        int checkWordNumBefore = 0;
        int checkWordNumAfter = 0;
        // The out counts exist only for the log line below.
        _checkWordAddDelAll(true, out checkWordNumBefore, out checkWordNumAfter);
        Debug.Log(string.Format("[ms020 ObjViewUnitsHeader] OnClickButtonCheckWordAddAll check word num '{0}' -> '{1}' ", checkWordNumBefore, checkWordNumAfter));
    }

    /// <summary>
    /// [Debug]単語表示メニューヘッダーのボタン処理(全単語にチェックを外す)
    /// </summary>
    public void OnClickButtonCheckWordDelAll()
    {
        // 入れ替え前の情報
        int checkWordNumBefore = 0;
        int checkWordNumAfter = 0;        
        _checkWordAddDelAll(false, out checkWordNumBefore, out checkWordNumAfter);
        Debug.Log(string.Format("[ms020 ObjViewUnitsHeader] OnClickButtonCheckWordDelAll check word num '{0}' -> '{1}' ", checkWordNumBefore, checkWordNumAfter));
    }

    /// <summary>
    /// [Debug]全単語のチェックボックスを同一にする
    /// </summary>
    /// <param name="add"></param>
    /// <param name="preCheckWords"></param>
    /// <param name="postCheckWords"></param>
    private void _checkWordAddDelAll(bool add, out int preCheckWords, out int postCheckWords)
    {
        CtrlQuestion ctrlQuestion = CtrlQuestion.GetInstance();
        CtrlWordDataHistory ctrlWordDataHistory = CtrlWordDataHistory.GetInstance();
        EnhancedUI.SmallList<CtrlQuestion.DataScrollViewUnit> questionDatas = ctrlQuestion.ViewDatas;
        // The stage is Oneline by default, or ViewWordTable when the question controller records
        // word history per stage. Writing mode adds ThresholdWritingModeStageId so its entries are
        // kept under separate stage ids.
        int stage = (int)CtrlWordDataHistory.EreserveArea.Oneline;
        if (ctrlQuestion.IsRecordWordDataHistoryStage())
        {
            // 単語ごとの表示での単語履歴の登録ステージ
            stage = (int)CtrlWordDataHistory.EreserveArea.ViewWordTable;
        }
        // 書き取りの場合
        if (GameSystem.EMode.Writing == GameSystem.GetInstance().Mode)
        {
            stage += CtrlQuestion.ThresholdWritingModeStageId;
        }
        List<CtrlWordDataHistory.ItemWordDataHistory> itemCheckWordsBefore = ctrlWordDataHistory.GetQueryListItemCheckWordDataHistory(stage);
        // This count is read before any change, while the history cache may still hold earlier
        // data.
        preCheckWords = itemCheckWordsBefore.Count;
        int questionDataCount = questionDatas.Count;
        for (int i = 0; i < questionDataCount; ++i)
        {
            CtrlQuestion.DataScrollViewUnit questionData = questionDatas[i];
            if (add)
            {
                // 全部追加
                // 一単語表示かつすでにチェック対象なら何もしない
                if (ctrlQuestion.IsCheckWordDataHistoryStage(stage) && questionData._checkEnable)
                {
                    continue;
                }
                // NOTE: CtrlQuestion.DataScrollViewUnitの情報をもとに(stageIndex, questionIndex)で登録を行う。
                ctrlWordDataHistory.AddWordDataHistory(stage, questionData._stageIndex, questionData._questionIndex);
                // The view flag is updated alongside the history so that the list shows the new
                // check state without reloading.
                questionData._checkEnable = true;
            }
            else
            {
                // 全部削除
                // 一単語表示かつすでにチェック対象でないなら何もしない
                if (ctrlQuestion.IsCheckWordDataHistoryStage(stage) && !questionData._checkEnable)
                {
                    continue;
                }

                // NOTE: CtrlQuestion.DataScrollViewUnitの情報をもとに(stageIndex, questionIndex)で削除を行う。
                ctrlWordDataHistory.DeleteWordDataHistory(stage, questionData._stageIndex, questionData._questionIndex);
                questionData._checkEnable = false;
            }
        }

        // キャッシュ無効化
        // NOTE: 結果情報を取得するため。
        ctrlWordDataHistory.ResetCachedWordData();
        List<CtrlWordDataHistory.ItemWordDataHistory> itemCheckWordsAfter = ctrlWordDataHistory.GetQueryListItemCheckWordDataHistory(stage);
        // Reading the list after the cache reset makes the after count reflect the entries just
        // changed.
        postCheckWords = itemCheckWordsAfter.Count;
    }
}

/*
 * Keeps the pronunciation speed in save data and maps it to and from positions in a configured
 * speed list. Exam and ranking stages always play at 1.0; other stages use the saved value.
 * Changing speed stores a timestamp. IsChangeWordSpeed checks that timestamp when no purchase
 * applies, and IsButtonNew uses whether it exists at all.
 */
using UnityEngine;
using System;

public class CtrlWordSpeed : MonoBehaviour {

    private static CtrlWordSpeed _instance = null;

    public static CtrlWordSpeed GetInstance() {
        if (!_instance) {
            _instance = GameObject.Find("GameSystem").GetComponent<CtrlWordSpeed>();
        }
        return _instance;
    }

    [SerializeField]
    private float[] _speeds;

    private float _currentSpeed = 1.0f;

    public void Reset() {
        // Writes 1.0 to save data only; _currentSpeed is left unchanged.
        CtrlSaveData.GetInstance().SaveWordSpeed(1.0f);
    }

    public float CurrentSpeed() {
        if (CtrlQuestion.GetInstance().IsExamStage()) {
            return 1.0f;
        }
        if (CtrlQuestion.GetInstance().IsRankingStage()) {
            return 1.0f;
        }

        // まだ次の問題に行っていないので、現在の速度はロードしたので返してよい。
        return CtrlSaveData.GetInstance().LoadWordSpeed();
    }

    public int CurrentIndex() {
        return SpeedToIndex(CtrlSaveData.GetInstance().LoadWordSpeed());
    }

    public int SpeedToIndex(float speed) {
        // Compares with Mathf.Approximately. If nothing matches, the last index is returned: with
        // speeds {0.5, 0.75, 1.0} and a saved 0.8, the result is 2.
        for (int i=0; i < _speeds.Length; i++) {
            if (Mathf.Approximately(speed, _speeds[i])) {
                return i;
            }
        }
        return _speeds.Length - 1;
    }

    public float IndexToSpeed(int index) {
        return _speeds[index];
    }

    public void ChangeSpeed(int index) {
        float speed = CtrlSaveData.GetInstance().LoadWordSpeed();
        int currentIndex = SpeedToIndex(speed);
        // Reselecting the current speed returns early, so the change timestamp is not refreshed.
        if (index == currentIndex) {
            return;
        }
        float newSpeed = IndexToSpeed(index);
        CtrlSaveData.GetInstance().SaveWordSpeed(newSpeed);
        CtrlSaveData.GetInstance().SaveLastChangeWordSpeedDateTime();

        Debug.Log(string.Format("ChangeSpeed speed: '{0}' -> '{1}' ", speed, newSpeed));
    }

    /// <summary>
    /// 発音スピードを変更できるか？
    /// </summary>
    /// <returns></returns>
    public bool IsChangeWordSpeed() {
        // Any one of three purchases allows changing the speed at any time.
        if (CtrlSaveData.GetInstance().LoadPurchaseSlowModeFreePass()) {
            return true;
        }
        if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack()) {
            return true;
        }
        // リピート課金している人も有効化
        if (CtrlSaveData.GetInstance().LoadPurchaseSubscription()) {
            return true;
        }

        DateTime time = CtrlSaveData.GetInstance().LoadLastChangeWordSpeedDateTime();
        // Otherwise the answer depends on CtrlDateTime.CheckDifferenceDay applied to the last
        // change time.
        if (CtrlDateTime.GetInstance().CheckDifferenceDay(time)) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// スロー発音のボタンにNewを表示するかどうか？
    /// </summary>
    /// <returns></returns>
    public bool IsButtonNew() {
        // 2回目のステージクリアの時はNewは表示しない
        if (2 > CtrlSaveData.GetInstance().LoadStageClearCount()) {
            return false;
        }
        // 一度でもスロー発音のボタンを押したことがあったらNewは表示しない
        if (CtrlSaveData.GetInstance().IsExistsLastChangeWordSpeedDateTime()) {
            return false;
        }

        return true;
    }
}

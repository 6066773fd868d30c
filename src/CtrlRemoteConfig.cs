/*
 * Supplies fixed configuration answers: the exam free-first-date option reports off, and the free
 * plus-hour count is int.MaxValue. Because nothing assigns _instance, GetInstance reads the
 * component from GameSystem on every call.
 */
using UnityEngine;

using LitJson;

public class CtrlRemoteConfig : MonoBehaviour
{
    private bool _forcePurchaseSubscriptionEnable = false;

    static CtrlRemoteConfig _instance = null;

    public static CtrlRemoteConfig GetInstance()
    {
        if(!_instance)
        {
            return GameSystem.GetInstance().GetComponent<CtrlRemoteConfig>();
        }
        return _instance;
    }

    public bool ForcePurchaseSubscriptionEnable
    {
        set { _forcePurchaseSubscriptionEnable = value; }
    }

    //========================================================================
    // Function
    //========================================================================
    public void Init()
    {
    }

    public bool ExamFreeFirstDateEnable()
    {
        return false;
    }

    public int ExamFreePlusHour()
    {
        return int.MaxValue;
    }
}

/*
 * Keeps a saved history of subscription state snapshots. SubscriptionInfoItem flattens one
 * SubscriptionInfo result and a caller message into serializable bools and strings. ModelLogIap
 * holds the items in _list while in use and copies them into the serialized array only in ToJson,
 * because JsonUtility writes the array but not the list. CreateFromJson rebuilds _list from the
 * array after loading, so a model is meant to be loaded from JSON, extended with AddInfo and
 * written back with ToJson. AddInfo appends a snapshot only when it differs from the last entry in
 * the fields checkNeedAdd compares.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[System.Serializable]
public class SubscriptionInfoItem
{
    //ログ日付
    public string logDate;
        //サブスク状態
    public bool isSubscribed = false;	        //6	isSubscribed	Result	getSubscriptionResult	Available(0)
    public bool isExpired = false;	        //7	isExpired	Result	getSubscriptionEnabledResult	Available(0)
    public bool isCancelled = false ;	        //9	isCancelled	Result	　	
    public bool freeTrial = false ;	            //14	isFreeTrial	bool	　	
    public bool autoRenewing = false ;	        //10	isAutoRenewing	Result	　	
    public string customMessage;	// カスタムメッセージ
        //日付
        public string purchaseDate;	                //15	getPurchaseDate	DateTime	　	
    public string expireDate;	                //16	getExpireDate	DateTime	　	
    public string RemainingTime;	            //17	getRemainingTime	TimeSpan	　	
    public string productId;

    public SubscriptionInfoItem()
    {
        logDate = string.Empty;
        isSubscribed = false;
        isExpired = false;
        isCancelled = false;
        freeTrial = false;
        autoRenewing = false;
        customMessage = string.Empty;
        purchaseDate = string.Empty;
        expireDate = string.Empty;
        RemainingTime = string.Empty;
        productId = string.Empty;
    }

    /// <summary>
    /// Captures one snapshot, with logDate set to the local time of construction in the current
    /// culture's default format. When info is null only logDate and customMessage are set. The
    /// bools then stay false from their initializers, and the other strings stay null rather than
    /// empty as the parameterless constructor makes them.
    /// </summary>
    public SubscriptionInfoItem(SubscriptionInfo info, string message)
    {
        logDate = System.DateTime.Now.ToString();

        if (null != info)
        {
            // Each flag is true only when its call returns Result.Available, and any other Result
            // is stored as false, so an unsupported query and a negative answer look the same in
            // the log.
            isSubscribed = ((Result.Available == info.isSubscribed()) ? true : false);
            isExpired = ((Result.Available == info.isExpired()) ? true : false);
            isCancelled = ((Result.Available == info.isCancelled()) ? true : false);
            freeTrial = ((Result.Available == info.isFreeTrial()) ? true : false);
            autoRenewing = ((Result.Available == info.isAutoRenewing()) ? true : false);

            // Dates and the remaining time are kept as ToString text, so their format follows the
            // device culture and checkNeedAdd compares expireDate as text.
            purchaseDate = info.getPurchaseDate().ToString();
            expireDate = info.getExpireDate().ToString();
            RemainingTime = info.getRemainingTime().ToString();
            productId = info.getProductId();
        }

        customMessage = message;
    }
}


[System.Serializable]
public class ModelLogIap
{
    /// <summary>
    /// This is the field JsonUtility writes; it only mirrors _list after ToJson has copied the list
    /// into it.
    /// </summary>
    [SerializeField]
    private SubscriptionInfoItem[] array;
    /// <summary>
    /// Working list that AddInfo appends to; being private and not marked SerializeField, it is not
    /// written by JsonUtility.
    /// </summary>
    private List<SubscriptionInfoItem> _list = new List<SubscriptionInfoItem>();

    public ModelLogIap()
    {
    }
    public ModelLogIap(SubscriptionInfoItem[] array)
    {
        this.array = array;
    }

    public ModelLogIap(List<SubscriptionInfoItem> list)
    {
        this.array = list.ToArray();
    }



    public static ModelLogIap CreateFromJson(string jsonString)
    {
        // A null parse result is replaced by an empty model, and in both cases _list is rebuilt
        // from the deserialized array so AddInfo and checkNeedAdd see the loaded history.
        ModelLogIap result = JsonUtility.FromJson<ModelLogIap>(jsonString);
        if (null == result) result = new ModelLogIap();
        else
        {
            Debug.Log("[ms020 ModalLogIap] s=========================================");
            Debug.Log("[ms020 ModalLogIap] CreateJson jsonString : " + jsonString);
            Debug.Log("[ms020 ModalLogIap] e=========================================");
        }

        result._list = result.ToList();
        return result;
    }

    public string ToJson()
    {
        // Copies the working list into the serialized field first, because without it the JSON
        // would hold whatever the array held before.
        array = _list.ToArray();

        string result = JsonUtility.ToJson(this);

        Debug.Log("[ms020 ModalLogIap] s=========================================");
        Debug.Log("[ms020 ModalLogIap] ToJson result : " + result);
        Debug.Log("[ms020 ModalLogIap] e=========================================");

        return result;
    }


    public static void PrintJson()
    {
        // The only output comes from CreateFromJson, which logs the stored text when it parses to
        // a non-null model; nothing else is logged here.
        var modelString = CtrlSaveData.GetInstance().LoadModelLogIap();
        Debug.Log("[ms020 ModalLogIap] Print=====================================");
        var modelObj = CreateFromJson(modelString);
    }

    // JsonUtilityでListが使えないため、変換メソッドを用意
    public List<SubscriptionInfoItem> ToList()
    {
        // Returns a new list even for a null or empty array, so callers never get null, and a
        // non-empty array is copied into the list rather than wrapped.
        if (null == array || 1 > array.Length)
        {
            return new List<SubscriptionInfoItem>();
        }

        return new List<SubscriptionInfoItem>(array);
    }

    public SubscriptionInfoItem[] Array
    {
        get { return array; }
    }

    /// <summary>
    /// Returns true only when the snapshot was appended; a snapshot equal to the last entry, or any
    /// exception while building or comparing it, returns false. Only _list changes here, and the
    /// serialized array and saved data change only when ToJson runs.
    /// </summary>
    public bool AddInfo(SubscriptionInfo info, string message)
    {
        try
        {
            SubscriptionInfoItem item = new SubscriptionInfoItem(info, message);

            // 入力して良いか?
            if (!checkNeedAdd(item))
            {
                Debug.Log("[ms020 ModalLogIap] AddInfo false");
                return false;
            }

            // ログに追加
            _list.Add(item);
            Debug.Log("[ms020 ModalLogIap] AddInfo true");
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Compares only with the most recent entry, using customMessage, the five flags and
    /// expireDate, and ignores purchaseDate, RemainingTime, productId and logDate. So a snapshot
    /// that differs only in remaining time is skipped, while a sequence A, B, A is logged three
    /// times because the second A is compared only with B.
    /// </summary>
    private bool checkNeedAdd(SubscriptionInfoItem nowInfoIem)
    {
        int count = _list.Count;
        if (0 == count)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : count = 0");
            return true;
        }

        var compInfo = _list[count - 1];

        if (nowInfoIem.customMessage != compInfo.customMessage)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : customMessage");
            return true;
        }

        if (nowInfoIem.isSubscribed != compInfo.isSubscribed)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : isSubscribed");
            return true;
        }

        if (nowInfoIem.isExpired != compInfo.isExpired)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : isExpired");
            return true;
        }

        if (nowInfoIem.isCancelled != compInfo.isCancelled)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : isCancelled");
            return true;
        }

        if (nowInfoIem.freeTrial != compInfo.freeTrial)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : freeTrial");
            return true;
        }

        if (nowInfoIem.autoRenewing != compInfo.autoRenewing)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : autoRenewing");
            return true;
        }

        if (nowInfoIem.expireDate != compInfo.expireDate)
        {
            Debug.Log("[ms020 ModalLogIap] checkNeedAdd true : expireDate");
            return true;
        }

        Debug.Log("[ms020 ModalLogIap] checkNeedAdd false");
        return false;
    }
}// classModelLogIap

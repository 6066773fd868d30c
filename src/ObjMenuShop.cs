//----------------------------------------------------------------------
// ObjMenuShop.cs
//----------------------------------------------------------------------

using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using LitJson;

/// <summary>
/// ObjMenuShopクラス.
/// </summary>
public class ObjMenuShop : ObjMenuBase
{
    // インスタンス.
    static ObjMenuShop _instance = null;

    /// <summary>
    /// Order id for the current server-side purchase. GetOrderId sets it, either from the server's
    /// "orderId" field or to a fixed value when GetiSText is true. GetOrder exposes it, and
    /// SetLocalOrder also writes it to PlayerPrefs.
    /// </summary>
    private string mOrderId = string.Empty;

    /// <summary>
    /// Payload for the SDK payment. GetOrderId fills it from the server's "extra" field (or a fixed
    /// value when GetiSText is true) and passes it to _buy, which hands it to Android_OnPay.
    /// </summary>
    private string mExtra = string.Empty;
    /// <summary>
    /// 訂単信息
    /// </summary>
    public string GetOrder { get { return mOrderId; } }

    /// <summary>
    /// 購入するアイテムの番号
    /// </summary>
    public int BuyIndexs { set { BuyIndex = value; } }

    /// <summary>
    /// Index of the message last put into the purchase message box. _buy, ShowBuySuccess and
    /// ShowBuyFail write it just before calling SetMessage with it.
    /// </summary>
    private ObjMsgBoxSimpleMessage.EMessageIndex msgIndex;//创建支付成功和失败暂存

    /// <summary>
    /// Currently selected product, 0 to 7, used as the key into all four dictionaries. The
    /// BuyItemNN handlers and the BuyIndexs setter change it, and Close resets it to 0, the all-in
    /// pack.
    /// </summary>
    private int BuyIndex;

    /// <summary>
    /// Maps product indexes 0 to 7 to product keys. _isAlreadyBuy switches on these strings to pick
    /// a saved purchase flag, and GetBuyid sends them to the server as goodId and remark. Index 0
    /// is the pack that every BuyItem handler treats as covering all other items.
    /// </summary>
    Dictionary<int, string> itemId = new Dictionary<int, string>()
    {
        { 0, "English.zhaungru" },//全部项目购买
        { 1, "English.qcad" },//付费去广告
        { 2, "English.wujinkaoshi" },//测试无限制
         { 3, "English.wujinpaiming" },//排名无限制
         { 4, "English.danci" },//速度无限变更
         { 5, "English.wutai" },//全部内容解锁
         { 6, "English.beijing" },//全部背景解锁
         { 7, "English.wujinfuxi" },//复习阶段无限制
    };
    /// <summary>
    /// Short titles that Open shows on _ItemGroupLabel. Entries 0 to 7 match the products. Entries
    /// 8 and 9 are status texts used in place of an item when the selected item, or the pack, is
    /// already owned.
    /// </summary>
    Dictionary<int, string> itemmain = new Dictionary<int, string>()
    {
        { 0, "全部项目购买" },
        { 1, "付费去广告" },
        { 2, "测试无限制" },
         { 3, "排名无限制" },
         { 4, "速度无限变更" },
         { 5, "全部内容解锁" },
         { 6, "全部背景解锁" },
         { 7, "复习阶段无限制" },
         { 8, "当前服务已购买" },
         { 9, "全部服务已购买" },
    };
    /// <summary>
    /// Same keys as itemmain, with a price suffix on 0 to 7. Shown on _ShowIndexLabel3 and always
    /// paired with the itemdesc entry of the same key on _ShowIndexLabel4, so the two tables must
    /// keep matching keys.
    /// </summary>
    Dictionary<int, string> itemname = new Dictionary<int, string>()
    {
        { 0, "全部项目购买(￥38)" },
        { 1, "付费去广告(￥6)" },
        { 2, "测试无限制(￥12)" },
         { 3, "排名无限制(￥12)" },
         { 4, "速度无限变更(￥12)" },
         { 5, "全部内容解锁(￥18)" },
         { 6, "全部背景解锁(￥6)" },
         { 7, "复习阶段无限制(￥6)" },
         { 8, "当前服务已购买" },
         { 9, "全部服务已购买" },
    };
    /// <summary>
    /// Description shown on _ShowIndexLabel4 for the same key as the itemname text on
    /// _ShowIndexLabel3.
    /// </summary>
    Dictionary<int, string> itemdesc = new Dictionary<int, string>()
    {
        { 0, "解锁全部付费项目。" },
        { 1, "去除广告，畅游在知识的海洋！" },
        { 2, "无限次数的测试机会，通过测试，解锁下一关卡。" },
         { 3, "无限次数的排名挑战，发挥智慧，勇夺第一。" },
         { 4, "自由改变单词下落的速度，我的游戏我做主。" },
         { 5, "解锁全部挑战，想玩哪个自己挑！" },
         { 6, "解锁全部背景颜色，缤纷背景任你选。" },
         { 7, "去除复习阶段的等待时间，无需等待，自由复习。" },
         { 8, "当前服务已购买，无需再次购买。" },
         { 9, "全部服务已购买，暂无可购买项目。" },
    };

    [SerializeField]
    private GameObject _textTrial = null;

    [SerializeField]
    private GameObject _textNonTrial = null;

    [SerializeField]
    private GameObject _buttonOkTrial = null;

    [SerializeField]
    private GameObject _buttonOkNonTrial = null;

    /// <summary>
    /// Platform info texts. Open gives both the same color, then shows only the Android one and
    /// hides the iOS one.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI _infoTextIos = null;

    [SerializeField]
    private TextMeshProUGUI _infoTextAndroid = null;

    [SerializeField]
    private Color _infoActiveColor = Color.white;
    [SerializeField]
    private TMP_Text _ShowIndexLabel;
    [SerializeField]
    private TMP_Text _ShowIndexLabel2;
    [SerializeField]
    private TMP_Text _ShowIndexLabel3;
    [SerializeField]
    private TMP_Text _ShowIndexLabel4;

    /// <summary>
    /// Open fills label i with itemmain[i]. An index with no entry (10 or more) gets null, because
    /// TryGetValue overwrites its out variable on a miss.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI[] _ItemGroupLabel;

    private static Dictionary<string, int> kp;

    /// <summary>
    /// インスタンスのゲッター.
    /// </summary>
    public static ObjMenuShop GetInstance()
    {
        // Resolved lazily from GameSystem on first call and cached in the static field afterwards.
        if (_instance == null)
        {
            _instance = GameSystem.GetInstance().ObjMenuShop;
        }
        return _instance;
    }

    /// <summary>
    /// メニューを開く.
    /// </summary>
    public override void Open()
    {
        base.Open();
        // When the pack is owned, a message box opens on top of the shop. The rest of Open still
        // runs and fills the labels underneath it.
        if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack() == true)
        {
            ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.AllInPackAlready, false);
        }
        if (_ItemGroupLabel.Length > 0)
        {
            for (int i = 0; i < _ItemGroupLabel.Length; i++)
            {
                _ItemGroupLabel[i].text = GetItemMainText(i);
            }
        }
        // Picks the label texts for the current selection. Example: after Close, BuyIndex is 0, so
        // if the pack is owned the labels show entry 9 and otherwise item 0. Both branches set the
        // same trial and info-text visibility and differ only in the texts.
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel.text = string.Empty;
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);

            _textTrial.SetActive(true);
            _buttonOkTrial.SetActive(true);

            _textNonTrial.SetActive(false);
            _buttonOkNonTrial.SetActive(false);
            _infoTextIos.color = _infoActiveColor;
            _infoTextAndroid.color = _infoActiveColor;
        }
        else
        {

            _ShowIndexLabel.text = string.Empty;
            _ShowIndexLabel3.text = GetItemText(BuyIndex);
            _ShowIndexLabel4.text = GetItemDescText(BuyIndex);

            _textTrial.SetActive(true);
            _buttonOkTrial.SetActive(true);

            _textNonTrial.SetActive(false);
            _buttonOkNonTrial.SetActive(false);
            _infoTextIos.color = _infoActiveColor;
            _infoTextAndroid.color =  _infoActiveColor;
        }

        // Runs after the branch above, so whatever either branch did, only the Android info text
        // stays visible.
        _infoTextIos.gameObject.SetActive(false);
        _infoTextAndroid.gameObject.SetActive(true);
    }

    /// <summary>
    /// Refreshes the labels after a successful purchase. If the pack is now owned they show entry 9
    /// (all bought), otherwise entry 8 (current item bought).
    /// </summary>
    public void UpdataText()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        else
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
        }
    
    }

    /// <summary>
    /// Selects the pack. If the pack is already owned, this returns before changing BuyIndex, so
    /// the previous selection is kept while the labels show entry 9.
    /// </summary>
    public void BuyItem00()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 0;
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);
    }

    /// <summary>
    /// The pack check comes first, so any pack owner sees entry 9. BuyIndex is assigned before the
    /// single-item check, so an owned item still becomes the selection;
    /// OnClickButtonSubscriptionItem checks it again and refuses to buy it.
    /// </summary>
    public void BuyItem01()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 1;
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);


    }
    /// <summary>
    /// Same flow as BuyItem01, for product index 2.
    /// </summary>
    public void BuyItem02()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 2;
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);
    }
    /// <summary>
    /// Same flow as BuyItem01, for product index 3.
    /// </summary>
    public void BuyItem03()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 3;
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);

    }
    /// <summary>
    /// Same flow as BuyItem01, for product index 4.
    /// </summary>
    public void BuyItem04()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 4;
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);
    }
    /// <summary>
    /// Same flow as BuyItem01, for product index 5.
    /// </summary>
    public void BuyItem05()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 5;
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);
    }
    /// <summary>
    /// Same flow as BuyItem01, for product index 6.
    /// </summary>
    public void BuyItem06()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 6;
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);

    }
    /// <summary>
    /// Same flow as BuyItem01, for product index 7.
    /// </summary>
    public void BuyItem07()
    {
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        BuyIndex = 7;
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }
        _ShowIndexLabel3.text = GetItemText(BuyIndex);
        _ShowIndexLabel4.text = GetItemDescText(BuyIndex);
    }
    /// <summary>
    /// メニューを閉じる.
    /// </summary>
    public override void Close()
    {
        // Reset before base.Close so the next Open starts from the pack item.
        BuyIndex = 0;
        base.Close();
    }

    /// <summary>
    /// 戻るボタンが押された.
    /// </summary>
    public override void ChangePrev()
    {
        // Pops the previous menu off the CtrlMenu stack and changes back to it, passing true as
        // the third argument, as the other back handlers do.
        ObjMenuBase prevMenu = CtrlMenu.GetInstance().PopMenuObj();
        CtrlMenu.GetInstance().ChangeMenu(this, prevMenu, true);
    }

    /// <summary>
    /// スクリプション購入ボタンが押された.
    /// </summary>
    public void OnClickButtonSubscriptionItem()
    {
        Debug.LogError("[ms020 ObjMenuShop] OnClickButtonSubscriptionItem ：" + BuyIndex);

        // Same two checks as the BuyItem handlers, in the same order: pack first (entry 9), then
        // the selected item (entry 8). Only an item that passes both reaches the purchase flow.
        if (_isAlreadyBuy(0) == true)
        {
            _ShowIndexLabel3.text = GetItemText(9);
            _ShowIndexLabel4.text = GetItemDescText(9);
            return;
        }
        // 既に購入済みの場合は何もしない.
        if (_isAlreadyBuy(BuyIndex) == true)
        {
            _ShowIndexLabel3.text = GetItemText(8);
            _ShowIndexLabel4.text = GetItemDescText(8);
            return;
        }

        _onClickButtonItem(BuyIndex, true);
    }

    /// <summary>
    /// アイテム購入ボタンが押された.
    /// </summary>
    /// <param name="index">Index.</param>
    private void _onClickButtonItem(int index, bool isSubscription)
    {
        // 既に購入済みの場合
        if (_isAlreadyBuy(index) == true)
        {
            // Guard for callers that skip the checks above: an owned item opens the ShopAlready
            // box and no purchase starts.
            ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.ShopAlready, false);
            return;
        }
        // Chooses the purchase route. Without the SDK, the purchase goes through CtrlIap and is
        // polled by _buy. With the SDK, an order is first requested from the server by GetOrderId.
        if (CtrlTTS.GetInstance().GetiSSDK == false)
        {
            // If CtrlIap is not initialized, the ShopInitError box opens and no waiting box or
            // coroutine is started.
            if (CtrlIap.GetInstance().IsInitialized() == false)
            {
                ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.ShopInitError, false);
                return;
            }
            // The waiting box opens with its buttons disabled, so the user cannot close it until
            // _buy re-enables them after the store reports a result.
            ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.Waiting, false);
            ObjMsgBoxSimpleMessage.GetInstance().SetButtonActive(false);
            // 本処理でisPurchasing == trueとする.
            CtrlIap.GetInstance().BuyProductID(index);
            // BUY処理.
            StartCoroutine(_buy());
        }
        else
        {
            // SDK route: same waiting box with buttons disabled. GetOrderId either continues into
            // _buy or calls ShowBuyFail, which re-enables the buttons.
            ObjMsgBoxSimpleMessage.GetInstance().Open(ObjMsgBoxSimpleMessage.EMessageIndex.Waiting, false);
            ObjMsgBoxSimpleMessage.GetInstance().SetButtonActive(false);
            StartCoroutine(GetOrderId());
        }
    }

    /// <summary>
    /// BUY処理.
    /// </summary>
    /// <returns></returns>
    private IEnumerator _buy( string buyInfo = null)
    {
        // The route is decided again from GetiSSDK. The store route ignores buyInfo, and the SDK
        // route uses only buyInfo.
        if (CtrlTTS.GetInstance().GetiSSDK == false)
        {
            // After a half-second delay, polls CtrlIap once per frame for as long as its State
            // stays Buy.
            yield return new WaitForSeconds(0.5f);
            while (CtrlIap.GetInstance().State == CtrlIap.EState.Buy)
            {
                yield return null;
            }
            // 購入完了かエラー通知.
            msgIndex = ObjMsgBoxSimpleMessage.EMessageIndex.Waiting;
            // Finish shows ShopFinish, and Fail shows ShopError with CtrlIap's failure text. Any
            // other state matches no case, so the box keeps its waiting message.
            switch (CtrlIap.GetInstance().State)
            {
                case CtrlIap.EState.Finish:
                    msgIndex = ObjMsgBoxSimpleMessage.EMessageIndex.ShopFinish;
                    ObjMsgBoxSimpleMessage.GetInstance().SetMessage((int)msgIndex);
                    break;
                case CtrlIap.EState.Fail:
                    msgIndex = ObjMsgBoxSimpleMessage.EMessageIndex.ShopError;
                    ObjMsgBoxSimpleMessage.GetInstance().SetMessage((int)msgIndex, CtrlIap.GetInstance().FailedMessage);
                    break;
            }
            // Reached whatever state the store ended in, so the box can always be dismissed once
            // polling stops.
            ObjMsgBoxSimpleMessage.GetInstance().SetButtonActive(true);
        }
        else
        {
            // SDK route: only hands the payload to Android_OnPay. Nothing here re-enables the
            // buttons; ShowBuySuccess and ShowBuyFail are the methods that do.
            msgIndex = ObjMsgBoxSimpleMessage.EMessageIndex.Waiting;
            CtrlTTS.GetInstance().Android_OnPay(buyInfo);
        }
    }

    /// <summary>
    /// 有効.
    /// </summary>
    protected override void OnEnable()
    {
        // 親処理
        base.OnEnable();
        // CtrlIap state is reset every time the shop becomes active, before any purchase from this
        // screen starts polling it.
        CtrlIap.GetInstance().ResetState();
        // ボタン展開時アニメーション.
        StartAnimButtons();
    }

    /// <summary>
    /// Shows ShopFinish, re-enables the box buttons, and then switches the labels through
    /// UpdataText.
    /// </summary>
    public void ShowBuySuccess()
    {
        msgIndex = ObjMsgBoxSimpleMessage.EMessageIndex.ShopFinish;
        ObjMsgBoxSimpleMessage.GetInstance().SetMessage((int)msgIndex);
        ObjMsgBoxSimpleMessage.GetInstance().SetButtonActive(true);
        UpdataText();
    }
    /// <summary>
    /// Shows ShopError and re-enables the box buttons. The labels are left unchanged, so the item
    /// stays selectable.
    /// </summary>
    public void ShowBuyFail()
    {
        msgIndex = ObjMsgBoxSimpleMessage.EMessageIndex.ShopError;
        ObjMsgBoxSimpleMessage.GetInstance().SetMessage((int)msgIndex);
        ObjMsgBoxSimpleMessage.GetInstance().SetButtonActive(true);
    }

    /// <summary>
    /// アイテムを既に購入したかチェックする.
    /// </summary>
    /// <returns></returns>
    private bool _isAlreadyBuy(int index)
    {
        // Returns true only when the saved purchase flag for the item is set. An index with no
        // itemId entry makes TryGetValue set scoreType to null, which matches no case. Example:
        // index 8 gives false.
        bool result = false;
        string scoreType = string.Empty;
        itemId.TryGetValue(index, out scoreType);
        // Logs on every call, including each check made by the BuyItem handlers.
        Debug.LogWarning("Buy item index:" + index +","  + scoreType);
        // Each case reads exactly one saved purchase flag, so item and pack ownership are checked
        // separately; the pack dependency lives in the callers.
        switch (scoreType)
        {
            case "English.zhaungru": // アイテム(全ての項目を解決)
                if (CtrlSaveData.GetInstance().LoadPurchaseAllInPack() == true)
                {
                    result = true;
                }
                break;
            case "English.qcad": // アイテム（広告解除）
                if (CtrlSaveData.GetInstance().LoadPurchaseAdDisable() == true)
                {
                    result = true;
                }
                break;
            case "English.wujinkaoshi": // アイテム（テスト制限解除）
                if (CtrlSaveData.GetInstance().LoadPurchaseExamStageFreePass() == true)
                {
                    result = true;
                }
                break;
            case "English.wujinpaiming": // アイテム（ランク制限解除）
                if (CtrlSaveData.GetInstance().LoadPurchaseRankingFreePass() == true)
                {
                    result = true;
                }
                break;
            case "English.danci": // アイテム（下降速度選択制限解除）
                if (CtrlSaveData.GetInstance().LoadPurchaseSlowModeFreePass() == true)
                {
                    result = true;
                }
                break;
            case "English.wutai": // アイテム（ステージ解放）
                if (CtrlSaveData.GetInstance().LoadPurchaseUnlockAllStageFreePass() == true)
                {
                    result = true;
                }
                break;
            case "English.beijing": // アイテム（背景色選択解除）
                if (CtrlSaveData.GetInstance().LoadPurchaseScreenColorFreePass() == true)
                {
                    result = true;
                }
                break;
            case "English.wujinfuxi": // アイテム（スキップ復習 ）
                if (CtrlSaveData.GetInstance().LoadPurchaseBrushUpStageFreePass() == true)
                {
                    result = true;
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// BuyID
    /// </summary>
    public string GetBuyid(int index)
    {
        // Returns the product key for the index, or null for an index with no entry, because
        // TryGetValue overwrites id on a miss.
        string id = string.Empty;
        itemId.TryGetValue(index, out id);
        return id;
    }

    /// <summary>
    /// Price-labelled name for the index. An unknown index returns null.
    /// </summary>
    public string GetItemText(int index)
    {
        string text = string.Empty;
        itemname.TryGetValue(index, out text);
        return text;
    }
    /// <summary>
    /// Short title for the index. An unknown index returns null.
    /// </summary>
    public string GetItemMainText(int index)
    {
        string text = string.Empty;
        itemmain.TryGetValue(index, out text);
        return text;
    }
    /// <summary>
    /// Description for the index. An unknown index returns null.
    /// </summary>
    public string GetItemDescText(int index)
    {
        string text = string.Empty;
        itemdesc.TryGetValue(index, out text);
        return text;
    }
    #region 注文番号問い合わせ
    /// <summary>
    /// get orderId from server
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetOrderId()
    {
        // When GetiSText is true, fixed order values are used and no server request is made.
        if (CtrlTTS.GetInstance().GetiSText == true)// for test
        {
            mExtra = "19070311084902258910011177#@#null#@#全部装入包#@#com.pellano.ms020.iap30#@#1.00#@#null";
            mOrderId = "19070311084902258910011177";
            StartCoroutine(_buy(mExtra));
        }
        else
        {
            // The order request URL is CtrlTTS's base address with "/pay/addOrder" appended. The
            // request is sent as a POST form.
            string mUrl = CtrlTTS.GetInstance().GameURL_address + "/pay/addOrder";
            Debug.LogWarning("连接的服务器地址是：" + mUrl);
            WWWForm form = new WWWForm();
            form.AddField("roleId", CtrlTTS.GetInstance().GetPlayerId); //角色Id
            form.AddField("channelId", 1); //支付方式
            // goodId and remark both carry the product key of the current BuyIndex, so the
            // selection must not change while the request is pending.
            form.AddField("goodId", GetBuyid(BuyIndex)); //商品key
            form.AddField("goodNumber", "1"); //物品个数
            form.AddField("remark", GetBuyid(BuyIndex)); //备注
            form.AddField("publishChannel", CtrlTTS.GetInstance().GetChannelId); //渠道
            form.AddField("extra", "0"); //extra扩展字段
            form.AddField("gameId", CtrlTTS.GetInstance().GetGameId);
            // The coroutine resumes only when the request has finished, whether it succeeded or
            // failed.
            WWW www = new WWW(mUrl, form);
            yield return www;
            // Only a transport-level success is parsed here. The JSON must contain a "result"
            // object, and an errorCode of 10001 counts as an accepted order.
            if (www.error == null)
            {
                Debug.LogError("获取订单ID：" + www.text);
                JsonData jsonData = JsonMapper.ToObject(www.text);
                JsonData jsonData2 = jsonData["result"];
                if ((int)jsonData2["errorCode"] == 10001)
                {
                    // The order id is saved locally before payment starts, so it is already in
                    // PlayerPrefs when Android_OnPay runs.
                    mOrderId = (string)jsonData2["orderId"];
                    SetLocalOrder(mOrderId);
                    mExtra = (string)jsonData2["extra"];
                    StartCoroutine(_buy(mExtra));
                }
                else
                {
                    // Any other errorCode is logged with the raw response and handled as a failed
                    // purchase.
                    Debug.LogError("Error Code:" + www.text);
                    ShowBuyFail();
                }
            }
            else
            {
                // A network error also goes to ShowBuyFail, which re-enables the waiting box
                // buttons.
                Debug.LogError("Error Code:" + www.error);
                ShowBuyFail();
            }
        }
    }
    #endregion
    /// <summary>
    /// Static so it can be called without the shop instance. Each call overwrites the previous
    /// value under the "OrderID" key.
    /// </summary>
    public static void SetLocalOrder(string orderid)
    {
        Debug.LogWarning("写入订单号============");
        PlayerPrefs.SetString("OrderID", orderid);
        Debug.LogWarning("写入订单号完成============" + orderid);
    }
}

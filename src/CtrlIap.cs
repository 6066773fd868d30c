/*
 * Wraps Unity IAP for the game. It registers every configured one-time product plus one
 * subscription, receives the store's asynchronous callbacks, and turns purchases into saved unlock
 * flags through CtrlSaveData. Initialization starts in Awake and completes in OnInitialized, which
 * stores the controller and extension provider in static fields. Every purchase, restore and
 * metadata lookup depends on those fields. Buy and restore calls set State to Buy, and the store
 * callbacks later move it to Finish or Fail, so callers can poll State and clear it with
 * ResetState. Subscription validity is rechecked on each initialization against the receipt and
 * the saved flag, and each outcome is appended to a JSON log model.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// 課金・広告制御
/// </summary>
public class CtrlIap : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// 処理状態
    /// </summary>
    public enum EState
    {
        /// <summary>通常</summary>
        None,
        /// <summary>購入</summary>
        Buy,
        /// <summary>完了</summary>
        Finish,
        /// <summary>失敗</summary>
        Fail,
    }

    /// <summary>インスタンス</summary>
    private static CtrlIap _instance;

	/// <summary>課金アイテムのID文字列配列</summary>
	[SerializeField]
    [Header("課金アイテムのID文字列配列")]
	private string[] _productIds;

	/// <summary>
	/// IsMustBuyItem compares this against entries of _productIds, so it must equal one of those
	/// ids exactly to mark an item as recommended.
	/// </summary>
	[SerializeField]
    [Header("オススメアイテムのID文字列配列")]
	private string _mustBuyProductId;

	/// <summary>定期購読 Product ID </summary>
	private static string _productIdSubscription = "com.pellano.ms020.iap1000";

	/// <summary>ストア制御</summary>
	private static IStoreController _StoreController;
	/// <summary>ストア拡張制御</summary>
	private static IExtensionProvider _StoreExtensionProvider;
	/// <summary>
	/// Set only in OnInitialized; OnPurchaseFailed reads the last failure description from it.
	/// </summary>
	private ITransactionHistoryExtensions _TransactionHistoryExtensions;
	private IGooglePlayStoreExtensions _GooglePlayStoreExtensions;

	/// <summary>状態</summary>
	private EState _state = EState.None;
	/// <summary>失敗メッセージ</summary>
	private string _failedMessage = string.Empty;
	/// <summary>IAP LOG </summary>
	private string _subscriptionLogMessage = string.Empty;

	/// <summary>
	/// シングルトンなインスタンスを取得(同期を取る)
	/// </summary>
	/// <returns></returns>
	public static CtrlIap GetInstance()
	{
		// The component is cached after the first lookup, so later calls skip the scene search.
		if (_instance == null)
		{
			// Requires an active GameObject named GameSystem that carries this component, because
			// GameObject.Find returns null when no such object exists.
			_instance = GameObject.Find("GameSystem").GetComponent<CtrlIap>();
		}
		return _instance;
	}

	/// <summary>
	/// 失敗メッセージ
	/// </summary>
	public string FailedMessage
	{
		// Filled only by OnPurchaseFailed and emptied by ResetState.
		get { return _failedMessage; }
	}

	/// <summary>
	/// 状態
	/// </summary>
	public EState State
	{
		get { return _state; }
		set { _state = value; }
	}

	/// <summary>
	/// 状態リセット
	/// </summary>
	public void ResetState()
	{
		// Clears both the state and the failure text, so the next purchase or restore starts from
		// None with no stale message.
		State = EState.None;
		_failedMessage = string.Empty;
	}

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
        Debug.Log("[ms020 CtrlIap] Awake");
		// The store controller is static, so a recreated component does not start store
		// initialization again once OnInitialized has run.
		if (_StoreController == null)
		{
			InitializePurchasing();
		}
	}

	/// <summary>
	/// 購入アイテム数を取得
	/// </summary>
	/// <returns></returns>
	public int GetProductNum()
	{
        Debug.Log("[ms020 CtrlIap] GetProductNum :" + _productIds.Length);
		// Counts only the one-time products; the subscription is not in this array and is
		// addressed by a negative index or by GetIndexForSubscription.
		return _productIds.Length;
	}

	/// <summary>
	/// 指定した番号の購入アイテムIDを取得
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public string GetProductId(int index)
	{
        // Any negative index selects the subscription id, the same convention BuyProductID(int)
        // uses.
        if (0 > index)
        {
			return _productIdSubscription;
		}
        // A non-negative index must be below GetProductNum, or the array access throws.
        return _productIds[index];
	}

	#region Purchase
	/// <summary>
	/// 初期化
	/// </summary>
	public void InitializePurchasing()
	{
        Debug.Log("[ms020 CtrlIap] InitializePurchasing");
        // Resets the subscription log tag, whose value later decides what gets written to the IAP
        // log.
        _subscriptionLogMessage = "init";
		// Once products and metadata are available, repeated calls do nothing.
		if (IsInitialized())
		{
			return;
		}

		var module = StandardPurchasingModule.Instance();
		// Only affects the fake store used outside real stores, choosing its standard-user dialog.
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// ------------------------------------------------
		// one time product
		// ------------------------------------------------
		for (int i = 0; i < _productIds.Length; ++i)
		{
			string pid = _productIds[i];
			// One-time products are registered first and the subscription last;
			// GetIndexForSubscription relies on this order by returning the length of _productIds.
			builder.AddProduct(pid, ProductType.NonConsumable);
		}

		// ------------------------------------------------
		// subscription
		// ------------------------------------------------
		builder.AddProduct(_productIdSubscription, ProductType.Subscription);

		// Initialization is asynchronous: success arrives in OnInitialized and failure in
		// OnInitializeFailed. Until then IsInitialized is false and BuyProductID fails at once.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// 初期化されたかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsInitialized()
	{
		// OnInitialized fills both static references together, so either one being null means
		// initialization has not succeeded yet.
		if (_StoreController == null) {
			Debug.Log("[ms020 CtrlIap] IsInitialized 0");
			return false;
		}
		if (_StoreExtensionProvider == null) {
			Debug.Log("[ms020 CtrlIap] IsInitialized 1");
			return false;
		}
		// Uses the first product's metadata as the readiness probe. With an empty product list the
		// index throws, the catch logs it, and the method reports not initialized.
		try {
			if (_StoreController.products.all[0].metadata == null) {
				Debug.Log("[ms020 CtrlIap] IsInitialized 2");
				return false;
			}
		} catch(Exception ex) {
			Debug.Log("[ms020 CtrlIap] ERROR : _StoreController.products.all[0].metadata :" + ex);
			return false;
		}
		// metadata 取得ができる状態なら true;
		return true;
	}

	/// <summary>
	/// 購入開始
	/// </summary>
	/// <param name="index"></param>
	public void BuyProductID(int index)
	{
		// A negative index buys the subscription instead of a one-time product.
		if (0 > index)
        {
			BuyProductID(_productIdSubscription);
            return;
        }
        // The index must be inside _productIds; an out-of-range value throws here, before the
        // guarded string overload is reached.
        Debug.LogError("BuyProductID:" + _productIds[index]);
        BuyProductID(_productIds[index]);
	}

	/// <summary>
	/// 購入開始
	/// </summary>
	/// <param name="productId"></param>
	public void BuyProductID(string productId)
	{
        // Overwrites any pending CheckReceipt tag, so a receipt-check callback still running in
        // _getSubscriptionReceipt will no longer remove the subscription.
        _subscriptionLogMessage = "buy";
		try
		{
			if (IsInitialized())
			{
				// If Purchasing has been initialized ...

                // プロダクトIDを指定して購入可能なアイテムを取得
                Product product = _StoreController.products.WithID(productId);
				// プロダクトが存在して購入可能かどうかチェック
                if (product != null && product.availableToPurchase)
				{
					// 購入処理を開始
                    Debug.Log(string.Format("[ms020 CtrlIap] Purchasing product asychronously: '{0}' - '{1}'", product.definition.id, product.definition.storeSpecificId));
					// Buy only marks a purchase in progress; ProcessPurchase later sets Finish, or
					// OnPurchaseFailed sets Fail, when the store answers.
					State = EState.Buy;
					_StoreController.InitiatePurchase(product);
				}
				else
				{
					// Unknown ids and products the store marks unavailable fail immediately
					// without contacting the store.
					State = EState.Fail;
					Debug.Log("[ms020 CtrlIap] BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				State = EState.Fail;
				Debug.Log("[ms020 CtrlIap] BuyProductID FAIL. Not initialized.");
			}
		}
		catch (Exception e)
		{
			// Any exception from the store calls becomes a Fail state instead of reaching the
			// caller.
			State = EState.Fail;
			Debug.Log("[ms020 CtrlIap] BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}

	/// <summary>
	/// リストア(復元)はiPhoneだけ
	/// </summary>
	public void RestorePurchases()
	{
        Debug.Log("[ms020 CtrlIap] RestorePurchases");
		// Restoring needs the extension provider that OnInitialized stores, so it fails
		// immediately before then.
		if (!IsInitialized())
		{
            Debug.Log("[ms020 CtrlIap] RestorePurchases FAIL. Not initialized.");
			State = EState.Fail;
			return;
		}

		// ~IDの非消費型can「アプリ内課金アイテム」を書籍して「復元」を押すと過去に購入したアイテムを、そのアカウントのものにできるようになります。
	    if (Application.platform == RuntimePlatform.IPhonePlayer ||
	        Application.platform == RuntimePlatform.OSXPlayer)
	    {
            Debug.Log("[ms020 CtrlIap] RestorePurchases started ...");

			// サブスクリプション関連処理用
			_subscriptionLogMessage = "restore";

			// 復元
			State = EState.Buy;
			// The Apple extension is requested only on the iPhone and macOS players checked above.
			var apple = _StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Apple: Gather transaction receipts in sandbox via RestoreTransactions,
			// and retrieve a receipt to validate with Apple, inspecting local device receipt.
			apple.RestoreTransactions((bool result) => {
                Debug.Log("[ms020 CtrlIap] RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				// Fail is set first and replaced with Finish only when the callback reports that
				// the restore request succeeded.
				State = EState.Fail;
		        if (result)
		        {
					State = EState.Finish;
				}
			});

		} else {
			// Every other platform, Android included, reports Fail without contacting the store.
			State = EState.Fail;
			Debug.Log("[ms020 CtrlIap] RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// 成功
	/// </summary>
	/// <param name="controller"></param>
	/// <param name="extensions"></param>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("[ms020 CtrlIap] OnInitialized: PASS");
		// IsInitialized tests these two statics, so purchases, restores and metadata lookups work
		// from this point on.
		_StoreController = controller;
		_StoreExtensionProvider = extensions;
        // Kept for OnPurchaseFailed, which reads the last failure description from it.
        _TransactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();
        _GooglePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();

        // 既に購入した項目を有効化
		if (controller.products != null
		    && controller.products.all != null) 
		{
			Debug.Log("[ms020 CtrlIap] OnInitialized controller.products.all.Length : " + controller.products.all.Length);
			// Handles each registered product in one of three ways. A receipt on a one-time
			// product reapplies its unlock. A receipt on the subscription triggers a validity
			// check. A subscription with no receipt that save data still flags as bought gets its
			// receipt re-fetched, or its flag removed.
			for (int i = 0; i < controller.products.all.Length; ++i) {
				Product product = controller.products.all[i];
				if (product.hasReceipt) {
					if (product.definition.type == ProductType.NonConsumable) {
                        // Passes false for disableAd, unlike ProcessPurchase, which passes true.
                        _activePurchasedItem(product.definition.id, false);
					} else if(product.definition.type == ProductType.Subscription) {
                        _checkSubscription(product);
					}
				} else if(product.definition.type == ProductType.Subscription) {
					// Only subscriptions still flagged as purchased in save data are rechecked;
					// without the flag, a receipt-less subscription is ignored.
					if (CtrlSaveData.GetInstance().LoadPurchaseSubscription()) {
						// iPhoneの設定>iTunes Store.Store で「｢iTunesのユーザ名｣ - サブスクリプションを管理」で削除したら、そのアプリにはアイテム情報が消滅してしまう。 then this product.hasReceipt will be false.
						// ここでの対策は、あるゲームアイテムの状況を持っていたら、そのレシートを復元する.
						_getSubscriptionReceipt();
					}
				}
			}
		}
	}

    /// <summary>
    /// アクティブなプロダクトがあるかどうかチェック
    /// </summary>
    /// <returns></returns>
    public bool IsActiveProduct()
    {
        // True when at least one product currently has a receipt, the subscription included.
        var al = GetActiveProductNames();

        if (al.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 有効になっているプロダクトがあれば、その名前をリストにして返却する
    /// </summary>
    /// <returns></returns>
    public List<string> GetActiveProductNames()
    {
        var list = new List<string>();

        // ストアコントローラー情報がなければ何もリターンする
        if (_StoreController == null || _StoreController.products == null || _StoreController.products.all == null)
        {
            // Before initialization this returns an empty list, so IsActiveProduct reports false.
            return list;
        }

        var sc = _StoreController;

        // 有効になっているプロダクトがあれば、名前をリストに追加する
        for (int i = 0; i < sc.products.all.Length; ++i)
        {
            Product prod = sc.products.all[i];
            if (prod.hasReceipt)
            {
                // Each title goes through _getStoreTitle, so its first parenthesized part is
                // stripped, just as in LocalizedTitleString.
                list.Add(_getStoreTitle(prod.metadata.localizedTitle));
            }
        }

        return list;
    }

	/// <summary>
	/// サブスクリプションのレシートを取得する
	/// </summary>
	void _getSubscriptionReceipt()
	{
        // Only the Apple players can restore transactions. Android goes straight to removal, and
        // any other platform leaves the saved flag untouched.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("[ms020 CtrlIap] RestorePurchases started ...");

			// サブスクリプション関連処理用
			_subscriptionLogMessage = "CheckReceipt";

			// 復元
			State = EState.Buy;
			var apple = _StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Apple: Gather transaction receipts in sandbox via RestoreTransactions,
			// and retrieve a receipt to validate with Apple, inspecting local device receipt.
			apple.RestoreTransactions((bool result) => {
                Debug.Log("[ms020 CtrlIap] RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				// Uses the same Fail-then-Finish pattern as RestorePurchases.
				State = EState.Fail;
		        if (result)
		        {
					State = EState.Finish;
				}
				// The tag still reads CheckReceipt only if nothing changed it during the restore.
				// ProcessPurchase switches it to update when a subscription transaction arrives,
				// and BuyProductID sets it to buy. The subscription is therefore removed only when
				// neither happened.
				if ("CheckReceipt" == _subscriptionLogMessage) {
					// レシート情報を取得できないため、有効期限切れと判断する
					_removeSubscriptionItem();
                }
			});
        } //- end if
        else if (Application.platform == RuntimePlatform.Android)
        {   
			// Android はレシート情報が取得できないため、有効期限切れと判断する
			_removeSubscriptionItem();
		}
	} //- end _getSubscriptionReceipt()

    /// <summary>
    /// 有効期限切れなどで、サブスクリプション情報を削除する.
    /// </summary>
    void _removeSubscriptionItem()
    {
        // Clears the saved subscription flag first, then records the removal in the IAP log.
        CtrlSaveData.GetInstance().SavePurchaseSubscription(false);
		// サブスクリプション関連処理用
		_subscriptionLogMessage = "Remove(CheckReceipt)";
		// 購入情報などを保存する
		var json = CtrlSaveData.GetInstance().LoadModelLogIap();
		ModelLogIap model = ModelLogIap.CreateFromJson(json);
		// Passes null for the subscription info, since none exists on this path; the JSON is
		// rewritten only when AddInfo returns true.
		if (model.AddInfo(null, _subscriptionLogMessage)) {
			json = model.ToJson();
			CtrlSaveData.GetInstance().SaveModelLogIap(json);
		}
    } //- end _removeSubscriptionItem()

    /// <summary>
    /// Reconciles the saved subscription flag with the store receipt. A subscription that is
    /// expired, not subscribed or missing its receipt clears the flag, and a valid subscription not
    /// yet flagged is activated. Each path past the receipt check ends by appending the outcome to
    /// the IAP log model.
    /// </summary>
    private void _checkSubscription(Product product)
	{
        Debug.Log("[ms020 CtrlIap] _checkSubscription");

        var json = CtrlSaveData.GetInstance().LoadModelLogIap();
        ModelLogIap model = ModelLogIap.CreateFromJson(json);

		// for subscription
		// Check for introductory price
		// Which gets the product's introductory prices from the apple device.
		IAppleExtensions appleExtensions = _StoreExtensionProvider.GetExtension< IAppleExtensions>();
		// Introductory price data comes from the Apple extension. It is handed to
		// SubscriptionManager only when the product's store-specific id has an entry.
		Dictionary<string, string> introductory_info_dict = appleExtensions.GetIntroductoryPriceDictionary();

		// SubscriptionManager needs a receipt it can parse, so unusable receipts stop here.
		if (!checkIfProductIsAvailableForSubscriptionManager(product.receipt))
		{
			Debug.Log("[ms020 CtrlIap] checkIfProductIsAvailableForSubscriptionManager : disable");

			// product.receipt が null だったら、または upm の復元際に、 product.hasReceipt が false の場合は、復元する.
			if (!product.hasReceipt
				&& CtrlSaveData.GetInstance().LoadPurchaseSubscription()) {
				// サブスクリプションが保存された情報に残っていたら削除する！！！
				CtrlSaveData.GetInstance().SavePurchaseSubscription(false);

				// サブスクリプション関連処理用
				_subscriptionLogMessage = "Remove(null receipt)";

				// 保存する
				if (model.AddInfo(null, _subscriptionLogMessage)) {
					json = model.ToJson();
					CtrlSaveData.GetInstance().SaveModelLogIap(json);
				}
			}
			// If the product has a receipt but it cannot be used, nothing is changed or logged.
			return;
		}
		string introductory_price = null;
		// A missing dictionary or key leaves the introductory price null.
		if (introductory_info_dict != null && introductory_info_dict.ContainsKey(product.definition.storeSpecificId))
		{
			introductory_price = introductory_info_dict[product.definition.storeSpecificId];
		}

		// 次の期限切れた定期購読の情報を取得する
	    SubscriptionManager subscriptionManager = new SubscriptionManager(product, introductory_price);
		SubscriptionInfo info = subscriptionManager.getSubscriptionInfo();

		Debug.Log("[ms020 CtrlIap] product id is: " + info.getProductId());
		Debug.Log("[ms020 CtrlIap] purchase date is: " + info.getPurchaseDate());
		Debug.Log("[ms020 CtrlIap] subscription next billing date is: " + info.getExpireDate());
		Debug.Log("[ms020 CtrlIap] is subscribed? " + info.isSubscribed().ToString());
		Debug.Log("[ms020 CtrlIap] is expired? " + info.isExpired().ToString());
		Debug.Log("[ms020 CtrlIap] is cancelled? " + info.isCancelled());
		Debug.Log("[ms020 CtrlIap] product is in free trial peroid? " + info.isFreeTrial());
		Debug.Log("[ms020 CtrlIap] product is auto renewing? " + info.isAutoRenewing());
		Debug.Log("[ms020 CtrlIap] subscription remaining valid time until next billing date is: " + info.getRemainingTime());
		Debug.Log("[ms020 CtrlIap] is this product in introductory price period? " + info.isIntroductoryPricePeriod());
		Debug.Log("[ms020 CtrlIap] the product introductory localized price is: " + info.getIntroductoryPrice());
		Debug.Log("[ms020 CtrlIap] the product introductory price period is: " + info.getIntroductoryPricePeriod());
		Debug.Log("[ms020 CtrlIap] the number of product introductory price period cycles is: " + info.getIntroductoryPricePeriodCycles());

		// subscription 有効処理
		var subscriptionEnable = true;
		// true固定だと、期限切れたサブスクリプションを購入状態に戻すことできないので、
		// 期限切れ/購入済み確認ここで行い、期限切れた場合は、レシートも configure に残るため、無効処理を行う.
		if (info.isExpired() == Result.True
			|| info.isSubscribed() == Result.False
			|| !product.hasReceipt
		) {
			// For example, isExpired True or isSubscribed False gives false. A check that returns
			// Result.Unsupported for either one leaves the subscription enabled, as long as a
			// receipt exists.
			subscriptionEnable = false;
		}
		Debug.Log("[ms020 CtrlIap] Check subscriptionEnable : " + subscriptionEnable);

		// Flagged and enabled changes nothing except the log entry. Flagged and disabled clears
		// the flag. Not flagged and enabled activates the product. Not flagged and disabled
		// changes nothing.
		if (CtrlSaveData.GetInstance().LoadPurchaseSubscription()) {
			if (!subscriptionEnable) {
				// サブスクリプションが保存された情報に残っていたら削除する！！！
				CtrlSaveData.GetInstance().SavePurchaseSubscription(false);

				// サブスクリプション関連処理用
				_subscriptionLogMessage = "Remove(expired or subscribed)";

				// Reads the flag back from save data so the log shows the stored value.
				Debug.Log("[ms020 CtrlIap] Change SavePurchaseSubscription : " + CtrlSaveData.GetInstance().LoadPurchaseSubscription());
			}
		} else {
			if (subscriptionEnable) {
				_activePurchasedItem(product.definition.id, false);
				// サブスクリプション関連処理用
				_subscriptionLogMessage = "restore";
			}
		}

		// 保存する
		if (model.AddInfo(info, _subscriptionLogMessage)) {
			// The log is rewritten only when AddInfo reports a change. The tag passed along is
			// whatever the branches above left, which may still be a value the caller set earlier.
			json = model.ToJson();
			CtrlSaveData.GetInstance().SaveModelLogIap(json);
		}
 
	} //- end _checkSubscription()

	/// <summary>
	/// Decides whether SubscriptionManager can handle the receipt by inspecting the Store and
	/// Payload fields of the Unity receipt wrapper.
	/// </summary>
	private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
	{
		Debug.Log("[ms020 CtrlIap] checkIfProductIsAvailableForSubscriptionManager : receipt " + receipt);
		if (receipt == null) {
			Debug.Log("[ms020 CtrlIap] The product receipt is null");
			return false;
		}

		// The receipt must decode to a JSON object that has both Store and Payload keys.
		var receipt_wrapper = (Dictionary<string, object>) MiniJson.JsonDecode(receipt);
		if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload")) {
			Debug.Log("[ms020 CtrlIap] The product receipt does not contain enough information");
			return false;
		}
		var store = (string)receipt_wrapper["Store"];
		var payload = (string)receipt_wrapper["Payload"];

		// A null payload always gives false.
		if (payload != null) {
			switch(store) {
			case "GooglePlay":
				// For Google Play, each nested level is decoded separately. The payload must hold
				// a json string, whose developerPayload in turn must contain both the
				// is_free_trial and has_introductory_price_trial keys.
				var payload_wrapper = (Dictionary<string, object>) MiniJson.JsonDecode(payload);
				if (!payload_wrapper.ContainsKey("json")) {
					Debug.Log("[ms020 CtrlIap] The product receipt does not contain enough information, the 'json' field is missing");
					return false;
				}
				var original_json_payload_wrapper = (Dictionary<string, object>) MiniJson.JsonDecode((string)payload_wrapper["json"]);
				if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload")) {
					Debug.Log("[ms020 CtrlIap] The product receipt does not contain enough information, the 'developerPayload' field is missing");
					return false;
				}
				var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
				var developerPayload_wrapper = (Dictionary<string, object>) MiniJson.JsonDecode(developerPayloadJSON);
				if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial")) {
					Debug.Log("[ms020 CtrlIap] The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
					return false;
				}
				return true;

            // Apple and Amazon receipts are accepted without further inspection; any other store
            // name gives false.
            case "AppleAppStore":
            case "AmazonApps":
            case "MacAppStore":
                return true;
            default:
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// 初期化失敗
	/// InitializationFailureReason
	///     PurchasingUnavailable	ユーザはアプリ内購入が行えない。
	///     NoProductsAvailable 	ユーザが行えるアプリ内購入がない。
	///     AppNotKnown 	アプリが Unity Developer Dashbaordに登録されていない。
	/// </summary>
	/// <param name="error"></param>
	public void OnInitializeFailed (InitializationFailureReason error)
    {
        // Only logs the reason. The static controller stays null, so IsInitialized keeps returning
        // false until a later InitializePurchasing call succeeds.
        Debug.Log("[ms020 CtrlIap] OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// 購入した項目を有効化する
    /// </summary>
    /// <param name="productId">有効化済みのID</param>
    /// <param name="disableAd">広告除去ならtrue</param>
    private void _activePurchasedItem(string productId, bool disableAd)
    {
		// Maps each product id to its saved unlock flag and records a purchase timestamp alongside
		// it.
		Debug.LogError("[ms020 CtrlIap] _activePurchasedItem : " + productId);
        switch (productId)
        {
            case "English.qcad":    // 広告除去リスト #65 #262 
                CtrlSaveData.GetInstance().SavePurchaseAdDisable(true);
                CtrlSaveData.GetInstance().SavePurchaseAdDisableDateTime();
                if (disableAd)
                {// #262 全広告除去 = 広告非表示 + 広告制限フリー 
				}
                break;
            case "English.wujinkaoshi": // 全ステージ解放検定フリーチケット #65 #262 
                CtrlSaveData.GetInstance().SavePurchaseExamStageFreePass(true);
                CtrlSaveData.GetInstance().SavePurchaseExamStageFreePassDateTime();
                break;
            case "English.wujinpaiming": // 全ステージランキングフリーチケット #65
                CtrlSaveData.GetInstance().SavePurchaseRankingFreePass(true);
                CtrlSaveData.GetInstance().SavePurchaseRankingFreePassDateTime();
                break;
            case "English.zhaungru": // オールインパック #65
                {
                    CtrlSaveData.GetInstance().SavePurchaseAllInPack(true);
                    CtrlSaveData.GetInstance().SavePurchaseAllInPackDateTime();
                }
                break;
            case "English.danci": // スローモードフリーチケット #42
                {
                    CtrlSaveData.GetInstance().SavePurchaseSlowModeFreePass(true);
                    CtrlSaveData.GetInstance().SavePurchaseSlowModeFreePassDateTime();
                }
                break;
            case "English.wutai": // 全ステージ解放フリーチケット #65
                {
                    CtrlSaveData.GetInstance().SavePurchaseUnlockAllStageFreePass(true);
                    CtrlSaveData.GetInstance().SavePurchaseUnlockAllStageFreePassDateTime();
                }
                break;
            case "English.beijing": // カラーリング背景フリーチケット #65
                CtrlSaveData.GetInstance().SavePurchaseScreenColorFreePass(true);
                CtrlSaveData.GetInstance().SavePurchaseScreenColorFreePassDateTime();
                break;
            case "English.wujinfuxi": // フィニッシュ背景フリーチケット #65
                CtrlSaveData.GetInstance().SavePurchaseBrushUpStageFreePass(true);
                CtrlSaveData.GetInstance().SavePurchaseBrushUpStageFreePassDateTime();
                break;

            // Ids without a case are only logged and leave every saved flag unchanged.
            default:
                Debug.LogError("[ms020 CtrlIap] Please Chack (ObjMenuShop: Dictionary<int, string> itemId), Not Found Item name:" + productId);
                break;
        }

        // Runs for every id, matched or not, so the shop text is refreshed from the saved flags.
        ObjMenuShop.GetInstance().UpdataText();
    }

    /// <summary>
    /// 購入成功
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(String.Format("[ms020 CtrlIap] ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

		try
		{
			ProductMetadata meta = args.purchasedProduct.metadata;
		}
		catch(Exception ex) {
			Debug.Log("[ms020 CtrlIap] CtrlAnalytics.GetInstance().EventPurchaseItem :" + ex);
		}

		// 購入した項目を有効化
        _activePurchasedItem(args.purchasedProduct.definition.id, true);
		// Subscriptions are also reconciled with the saved flag and logged through
		// _checkSubscription.
		if (args.purchasedProduct.definition.type == ProductType.Subscription) {
			// Changing the CheckReceipt tag stops the pending restore callback in
			// _getSubscriptionReceipt from removing a subscription whose transaction has now
			// arrived.
			if ("CheckReceipt" == _subscriptionLogMessage) {
				_subscriptionLogMessage = "update";
			}
			// _checkSubscription でサブスクリプションが認証済みサブスクリプションリストに保存されている
			_checkSubscription(args.purchasedProduct);
		}

		// Finish is set for every transaction the store delivers, including ones replayed during
		// initialization or restore, not only purchases started by BuyProductID.
		State = EState.Finish;

		// Complete tells Unity IAP that the purchase is fully handled, so it is not delivered
		// again on a later launch.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// 購入失敗
	/// </summary>
	/// <param name="product"></param>
	/// <param name="failureReason"></param>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		State = EState.Fail;

		// The message is the reason name, a slash separator, then the store's description when one
		// exists, e.g. "UserCancelled / " followed by the description text.
		_failedMessage = failureReason.ToString() + " / ";
		if (_TransactionHistoryExtensions.GetLastPurchaseFailureDescription() != null) {
			_failedMessage += _TransactionHistoryExtensions.GetLastPurchaseFailureDescription().message;
		}
        Debug.Log(string.Format("[ms020 CtrlIap] OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, _failedMessage));
	}
	#endregion

	/// <summary>
	/// プライス文字列
	/// </summary>
	/// <param name="index">何番目のプライスか</param>
	/// <returns></returns>
	public string LocalizedPriceString(int index)
	{
        Debug.Log("[ms020 CtrlIap] LocalizedPriceString index: " + index);

		try
		{
			// The index refers to the store's product list, not to _productIds. Any failure, such
			// as an uninitialized controller or an out-of-range index, is caught and returns an
			// empty string.
			return _StoreController.products.all[index].metadata.localizedPriceString;
		}
		catch(Exception ex) {
			Debug.Log("[ms020 CtrlIap] ERROR : LocalizedPriceString :" + ex);
		}
		return string.Empty;
	}

    /// <summary>
    /// Subscriptionの配列インデックスを取得する
    /// </summary>
    /// <returns></returns>
    public int GetIndexForSubscription()
    {
        // This is the subscription's position in the store's product list, assuming the list keeps
        // the registration order, in which the subscription follows all one-time products.
        return _productIds.Length;
    }

    /// <summary>
    /// ストア表示制御
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private static string _getStoreTitle(string s)
    {
        // Removes the first parenthesized part found: "Ticket (Game)" matches "(Game)" and becomes
        // "Ticket ", keeping the space before it. Replace also removes any later identical copies
        // of that text.
        Regex regex = new Regex(@"\((.+?)\)");
        MatchCollection m = regex.Matches(s);
        if (m.Count == 0)
        {
            // Titles without parentheses are returned unchanged.
            return s;
        }

        return s.Replace(m[0].Value, string.Empty);
    }

    /// <summary>
    /// 商品名を取得する
    /// </summary>
    /// <param name="index">何番目の商品タイトル名が取得対象なのか</param>
    /// <returns>指定されたプライスの商品タイトル文字列</returns>
    public string LocalizedTitleString(int index)
	{
        Debug.Log("[ms020 CtrlIap] LocalizedTitleString index: " + index);
		try
		{
            // Like LocalizedPriceString, this indexes products.all and returns an empty string on
            // any exception.
            var s = _StoreController.products.all[index].metadata.localizedTitle;
            
            // ストア削除
            s = _getStoreTitle(s);
            return s;
		}
		catch (Exception ex)
		{
			Debug.Log("[ms020 CtrlIap] ERROR : LocalizedTitleString :" + ex);
		}
		return string.Empty;
	}

	/// <summary>
	/// プロダクトの説明文を取得する
	/// </summary>
	/// <param name="index">何番目のプライス文字列が取得対象なのか</param>
	/// <returns>指定されたプライスの商品説明</returns>
	public string LocalizedDescriptionString(int index)
	{
        Debug.Log("[ms020 CtrlIap] LocalizedDescriptionString index: " + index);
		try
		{
			// Uses the same index meaning and error handling as LocalizedPriceString.
			return _StoreController.products.all[index].metadata.localizedDescription;
		}
		catch (Exception ex)
		{
			Debug.Log("[ms020 CtrlIap] ERROR : LocalizedDescriptionString :" + ex);
		}
		return string.Empty;
	}

	/// <summary>
	/// おすすめのアイテムかどう
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public bool IsMustBuyItem(int index)
	{
		// Reads _productIds with no catch, so a negative or too-large index throws here; only
		// one-time products can be checked.
		if (_mustBuyProductId == _productIds[index])
		{
			return true;
		}
		return false;
	}
}

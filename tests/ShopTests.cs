/*
 * Drives the whole app through its purchase flows and checks the eight purchase flags, the stored
 * order id, the message box text and the captured console log. Every test starts with Launch,
 * which resets statics, starts the program on a data folder and runs the host until the title is
 * up. Passing the returned folder to a second Launch relaunches on the same save data. Shop tests
 * then open the shop and call Buy, and either leave the order unpaid or pay it on the server and
 * deliver the finish callback to the GameSystem object.
 */
using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using StubServers;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Msg = ObjMsgBoxSimpleMessage.EMessageIndex;

/// <summary>Sign-in, owned items, shop, store, restore and exit, against the stand-in server.</summary>
public class ShopTests
{
	/// <summary>
	/// Wide enough to reach private and static fields, which the helpers below read through
	/// reflection.
	/// </summary>
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	/// <summary>
	/// Listed in the same order as Flags and the BuyItem0N methods, so index i names the product
	/// whose flag is Flags()[i].
	/// </summary>
	static readonly string[] Goods = { "English.zhaungru", "English.qcad", "English.wujinkaoshi", "English.wujinpaiming",
		"English.danci", "English.wutai", "English.beijing", "English.wujinfuxi" };
	/// <summary>
	/// Read through Servers on every use, so each test sees whichever server instance that
	/// currently holds.
	/// </summary>
	static StubServer _server { get { return Servers.Server; } }
	StringWriter _log;
	TextWriter _out;

	/// <summary>
	/// Runs once after the fixture's tests and leaves CtrlTTS.iSSDK true, including after tests
	/// launched without the SDK.
	/// </summary>
	[OneTimeTearDown] public void RestoreSdk() { CtrlTTS.iSSDK = true; }
	/// <summary>
	/// Each test gets a fresh log, and the synchronized wrapper serializes writes coming from
	/// several threads.
	/// </summary>
	[SetUp] public void CaptureLog() { _out = Console.Out; _log = new StringWriter(); Console.SetOut(TextWriter.Synchronized(_log)); }
	[TearDown] public void RestoreLog() { Console.SetOut(_out); }

	// An app launch on that data folder (statics as a new process has them), run until the title is open and,
	// with the SDK, logged in and its login-time order check done.
	string Launch(string dir = null, bool sdk = true)
	{
		// A null folder means a fresh one; a folder returned by an earlier Launch relaunches on
		// its save data.
		dir = dir ?? World.NewDataDir();
		World.NewProcess(sdk);
		Program.Start(dir);
		// Without the SDK only the title is awaited; with it IsLogin must also turn true within
		// the 20-second limit, or the test fails.
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuTitle>() != null && (!sdk || LoggedIn()), 20f));
		// The extra 6 seconds with the SDK let the login-time order check finish before callers
		// read flags or the log.
		StubHost.RunSeconds(sdk ? 6f : 1f);
		return dir;
	}

	/// <summary>
	/// GetField looks only on the runtime type, so a wrong name yields null and GetValue then
	/// throws NullReferenceException.
	/// </summary>
	static object Get(object o, string field) { return o.GetType().GetField(field, Any).GetValue(o); }
	static bool LoggedIn() { return (bool)typeof(ObjMenuTitle).GetField("IsLogin", Any).GetValue(null); }
	static string Order() { return PlayerPrefs.GetString("OrderID"); }
	static string Shown() { return ((TMP_Text)Get(ObjMsgBoxSimpleMessage.GetInstance().ObjMsgBoxBase, "_textMeshText")).text; }
	/// <summary>
	/// The enum value indexes the box's message array, so Text(Msg.ShopError) is exactly the string
	/// Shown returns for that case.
	/// </summary>
	static string Text(Msg m) { return ((string[])Get(ObjMsgBoxSimpleMessage.GetInstance(), "_msgTexts"))[(int)m]; }

	// The 8 purchase flags in shop order.
	static bool[] Flags()
	{
		CtrlSaveData s = CtrlSaveData.GetInstance();
		// Tests compare this element by element with Only or literal arrays, so index 0 is the
		// all-in pack and 1 ad removal.
		return new[] { s.LoadPurchaseAllInPack(), s.LoadPurchaseAdDisable(), s.LoadPurchaseExamStageFreePass(), s.LoadPurchaseRankingFreePass(),
			s.LoadPurchaseSlowModeFreePass(), s.LoadPurchaseUnlockAllStageFreePass(), s.LoadPurchaseScreenColorFreePass(), s.LoadPurchaseBrushUpStageFreePass() };
	}

	/// <summary>
	/// Only(5) gives a single true at index 5; any negative item, as in Only(-1), gives all eight
	/// false.
	/// </summary>
	static bool[] Only(int item) { bool[] f = new bool[8]; if (item >= 0) f[item] = true; return f; }

	static void OpenShop()
	{
		ObjMenuTitle.GetInstance().OnClickButtonShop();
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuShop>() != null, 5f));
		StubHost.RunSeconds(1f);
	}

	// Pick the item, press buy, and let the order, the payment and its answer run.
	static void Buy(int item)
	{
		ObjMenuShop shop = ObjMenuShop.GetInstance();
		// Buy(3) calls the public BuyItem03; a number above 9 builds a name such as BuyItem010,
		// GetMethod returns null and Invoke throws.
		typeof(ObjMenuShop).GetMethod("BuyItem0" + item).Invoke(shop, null);
		shop.OnClickButtonSubscriptionItem();
		// Two seconds cover the order request and the payment's answer, since tests read Order()
		// and Shown() right after.
		StubHost.RunSeconds(2f);
	}

	static void OpenIapModal()
	{
		// Reaches the purchase modal as a player would: title settings first, then the IAP button,
		// each given a second.
		ObjMenuTitle.GetInstance().OnClickButtonSetting();
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuSetting>() != null, 5f));
		StubHost.RunSeconds(1f);
		ObjMenuSetting.GetInstance().OnClickButtonIap();
		StubHost.RunSeconds(1f);
	}

	[Test]
	public void LoginFromTheTitleTakesThePlayerIdFromTheServer()
	{
		Launch();
		int id = CtrlTTS.GetInstance().GetPlayerId;
		Assert.Greater(id, 0);
		// The order check after the login sends the server's id as the role.
		StringAssert.Contains("roleId============" + id, _log.ToString());
		// The same check must also post to the server's IsBuy endpoint.
		StringAssert.Contains("[Server] POST /game/IsBuy", _log.ToString());
	}

	[Test]
	public void OwnedItemsSyncClearsEveryFlagTheServerDoesNotReturn()
	{
		string dir = Launch();
		// Grants all eight locally only, so the server returns none of them at the next login.
		for (int i = 0; i < 8; i++) CtrlTTS.GetInstance().UpdataItemState(Goods[i], true, false);
		CollectionAssert.AreEqual(new[] { true, true, true, true, true, true, true, true }, Flags());
		Launch(dir);
		CollectionAssert.AreEqual(Only(-1), Flags());
	}

	[Test]
	public void AnOrderPaidWhileAwayIsRecoveredAtLoginAndSetsOnlyItsFlag()
	{
		string dir = Launch();
		OpenShop();
		Buy(5);
		// Pays the pending order on the server alone; the app gets no finish callback before it is
		// relaunched.
		Assert.IsTrue(_server.PayOrder(Order()));
		Launch(dir);
		CollectionAssert.AreEqual(Only(5), Flags());
		StringAssert.Contains("\"goodsName\":\"English.wutai\"", _log.ToString());
	}

	[Test]
	public void AShopItemMakesAnOrderThatEndsUnpaidWithNothingGranted()
	{
		Launch();
		OpenShop();
		Buy(4);
		Assert.IsNotEmpty(Order());
		// The order request logs the goods name between #@# markers.
		StringAssert.Contains("#@#" + Goods[4] + "#@#", _log.ToString());
		Assert.AreEqual(Text(Msg.ShopError), Shown());
		CollectionAssert.AreEqual(Only(-1), Flags());
	}

	[Test]
	public void AnOrderPaidByTheTestGrantsExactlyItsItem()
	{
		Launch();
		OpenShop();
		Buy(3);
		Assert.AreEqual(Text(Msg.ShopError), Shown());
		Assert.IsTrue(_server.PayOrder(Order()));
		// Sends the paid order id to the GameSystem object's Unity_Pay_FinishPayOrder handler;
		// only after that is ShopFinish shown and flag 3 set.
		GameObject.Find("GameSystem").SendMessage("Unity_Pay_FinishPayOrder", Order());
		StubHost.RunSeconds(2f);
		Assert.AreEqual(Text(Msg.ShopFinish), Shown());
		CollectionAssert.AreEqual(Only(3), Flags());
	}

	[Test]
	public void AnOwnedItemAndEverythingUnderTheAllInPackMakeNoNewOrder()
	{
		Launch();
		OpenShop();
		Buy(1);
		_server.PayOrder(Order());
		GameObject.Find("GameSystem").SendMessage("Unity_Pay_FinishPayOrder", Order());
		StubHost.RunSeconds(2f);
		string paid = Order();
		Buy(1);
		// Buying the already owned item 1 again leaves the stored order id unchanged.
		Assert.AreEqual(paid, Order());
		Buy(0);
		_server.PayOrder(Order());
		GameObject.Find("GameSystem").SendMessage("Unity_Pay_FinishPayOrder", Order());
		StubHost.RunSeconds(2f);
		paid = Order();
		// With the all-in pack paid, pressing buy on every item stores no new order.
		for (int i = 0; i < 8; i++) Buy(i);
		Assert.AreEqual(paid, Order());
		// Only the two bought flags are set; owning the all-in pack does not set flags 2 to 7.
		CollectionAssert.AreEqual(new[] { true, true, false, false, false, false, false, false }, Flags());
	}

	[Test]
	public void WithoutTheSdkAUnityIapPurchaseFailsAndGrantsNothing()
	{
		Launch(sdk: false);
		OpenShop();
		Buy(2);
		// StartsWith, since the shown text may carry more after the error message.
		StringAssert.StartsWith(Text(Msg.ShopError), Shown());
		Assert.AreEqual(CtrlIap.EState.Fail, CtrlIap.GetInstance().State);
		// PlayerPrefs.GetString returns an empty string when no order id was ever stored.
		Assert.AreEqual("", Order());
		StringAssert.DoesNotContain("[Server] POST /game/teachlogin", _log.ToString());
		CollectionAssert.AreEqual(Only(-1), Flags());
	}

	[Test]
	public void AUnityIapProductGrantedByTheTestActivatesExactlyItsItem()
	{
		Launch(sdk: false);
		OpenShop();
		ObjMenuShop.GetInstance().BuyItem06();
		ObjMenuShop.GetInstance().OnClickButtonSubscriptionItem();
		StubHost.RunSeconds(0.2f);
		// The store grants Goods[6], and index 6 must be the only flag that turns on.
		StubStore.GrantForTest(Goods[6]);
		StubHost.RunSeconds(1f);
		Assert.AreEqual(Text(Msg.ShopFinish), Shown());
		CollectionAssert.AreEqual(Only(6), Flags());
	}

	[Test]
	public void TheStoreDropsASubscriptionWithoutReceiptAtTheNextStart()
	{
		string dir = Launch();
		// A subscription saved as owned is cleared by the store's receipt check at the next start,
		// which logs Remove(CheckReceipt).
		CtrlSaveData.GetInstance().SavePurchaseSubscription(true);
		Launch(dir);
		Assert.IsFalse(CtrlSaveData.GetInstance().LoadPurchaseSubscription());
		StringAssert.Contains("Remove(CheckReceipt)", CtrlSaveData.GetInstance().LoadModelLogIap());
	}

	[Test]
	public void RestoreFromTheSettingsEndsInItsErrorMessageWithNothingGranted()
	{
		Launch();
		OpenIapModal();
		ObjModalSettingIap.GetInstance().OnClickButtonIapRestore();
		StubHost.RunSeconds(1f);
		Assert.AreEqual(Text(Msg.ShopRestoreError), Shown());
		// The loading indicator must be hidden again once the restore has failed.
		Assert.IsFalse(GameSystem.GetInstance().ObjLoadingIndicator.gameObject.activeSelf);
		CollectionAssert.AreEqual(Only(-1), Flags());
	}

	[Test]
	public void PurchaseInfoOpensWithNothingOwnedAndTheCancelHelpOpensTheSupportPage()
	{
		Launch();
		OpenIapModal();
		ObjModalSettingIap.GetInstance().OnClickButtonIapInfo();
		StubHost.RunSeconds(1f);
		Assert.AreSame(ObjMsgBoxPurchaseInfo.GetInstance().ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		CollectionAssert.IsEmpty(CtrlIap.GetInstance().GetActiveProductNames());
		ObjMsgBoxPurchaseInfo.GetInstance().Close();
		StubHost.RunSeconds(1f);
		// The cancel help opens a default box; its first button, invoked directly through onClick,
		// logs the support page being opened.
		ObjModalSettingIap.GetInstance().OnClickButtonIapCancel();
		StubHost.RunSeconds(1f);
		((UnityEngine.UI.Button[])Get(ObjMsgBoxDefault.GetInstance().ObjMsgBoxBase, "_buttons"))[0].onClick.Invoke();
		StubHost.RunSeconds(1f);
		StringAssert.Contains("https://support.google.com/googleplay/answer/7018481", _log.ToString());
	}

	[Test]
	public void ExitFromTheTitleLogsOutAndTheQuitBoxEndsThePlayer()
	{
		Launch();
		ObjMenuNavigation.GetInstance().OnClickButtonExit();
		StubHost.RunSeconds(1f);
		StringAssert.Contains("[Android] OnLogout", _log.ToString());
		Assert.AreSame(ObjMsgBoxDefault.GetInstance().ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		((UnityEngine.UI.Button[])Get(ObjMsgBoxDefault.GetInstance().ObjMsgBoxBase, "_buttons"))[1].onClick.Invoke();
		// The quit box's second button, invoked just above, must have asked the host to quit.
		Assert.IsTrue(StubHost.QuitRequested);
	}
}

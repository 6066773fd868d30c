/*
 * Covers the app's support features by launching it, mostly without the SDK, then calling menu
 * handlers directly and checking saved values, the active message box and the captured console
 * log. Launch marks the tutorial cleared after start, so menu clicks reach their menus; the
 * debug-panel test turns that off to bring the tutorial up. Message-box buttons are pressed
 * through Button.OnPointerClick, which runs onClick only for an active, interactable button, and
 * every press is followed by a second of host time. Private fields are read through reflection
 * with the Any flags.
 */
using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Information, review, share, word look-up, web pages, ads, speech, hints, tips, backup and the debug panel.</summary>
public class SupportTests
{
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	StringWriter _log;
	TextWriter _out;
	/// <summary>
	/// Fetched on every use, so each follows whatever instance the current launch created.
	/// </summary>
	static CtrlSaveData Save { get { return CtrlSaveData.GetInstance(); } }
	static ObjMenuTitle Title { get { return ObjMenuTitle.GetInstance(); } }
	/// <summary>
	/// Holds everything logged since this test began or the log was last cleared.
	/// </summary>
	string Log { get { return _log.ToString(); } }

	[OneTimeTearDown] public void RestoreSdk() { CtrlTTS.iSSDK = true; }
	[SetUp] public void CaptureLog() { _out = Console.Out; _log = new StringWriter(); Console.SetOut(TextWriter.Synchronized(_log)); }
	[TearDown] public void RestoreLog() { Console.SetOut(_out); }

	// An app launch on that data folder (statics as a new process has them), run until the title is open
	// (with the SDK: logged in and its owned-items sync done); the tutorial counts as cleared.
	static string Launch(string dir = null, bool sdk = false)
	{
		dir = dir ?? World.NewDataDir();
		World.NewProcess(sdk);
		Program.Start(dir);
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuTitle>() != null
			&& (!sdk || (bool)typeof(ObjMenuTitle).GetField("IsLogin", Any).GetValue(null)), 20f));
		StubHost.RunSeconds(sdk ? 6f : 1f);
		// Set after start so it holds for every test's menu clicks; the debug-panel test sets it
		// back to false.
		Save.SaveClearTutorial(true);
		return dir;
	}

	static object Get(object o, string field) { return o.GetType().GetField(field, Any).GetValue(o); }
	/// <summary>
	/// A PointerEventData built with no event system has the left button, which OnPointerClick
	/// needs before it invokes onClick.
	/// </summary>
	static void Press(ObjMsgBoxBase box, int button) { ((Button[])Get(box, "_buttons"))[button].OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)); StubHost.RunSeconds(1f); }
	/// <summary>
	/// Fails the test unless the condition holds within 5 seconds, then allows one more second to
	/// settle.
	/// </summary>
	static void Wait(Func<bool> shown) { Assert.IsTrue(StubHost.RunUntil(shown, 5f)); StubHost.RunSeconds(1f); }
	/// <summary>
	/// Keeps only components whose objects are active in the hierarchy, in the order
	/// GetComponentsInChildren returns them.
	/// </summary>
	static T[] Live<T>(Component root) where T : Component { return Array.FindAll(root.GetComponentsInChildren<T>(false), c => c.gameObject.activeInHierarchy); }

	[Test]
	public void InformationShowsANewEntryUnreadAndOpeningItMarksItRead()
	{
		Launch();
		// One saved entry marked read; the list shows two, and the entry at Cell0 must carry the
		// new label.
		Save.SaveInformationHistory(new[] { true });
		Title.OnClickButtonInformation();
		Wait(() => StubHost.FindLive<ObjMenuInformation>() != null);
		ObjMenuInformationCell[] cells = Live<ObjMenuInformationCell>(ObjMenuInformation.GetInstance());
		Assert.AreEqual(2, cells.Length);
		ObjMenuInformationCell newest = Array.Find(cells, c => c.name == "Cell0");
		Assert.IsTrue(((TMP_Text)Get(newest, "_newText")).gameObject.activeSelf);
		Assert.IsFalse(((TMP_Text)Get(Array.Find(cells, c => c.name == "Cell1"), "_newText")).gameObject.activeSelf);
		newest.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
		StubHost.RunSeconds(1f);
		// Opening the cell shows its information box and saves both entries as read; closing the
		// box hides the label.
		Assert.AreSame(ObjMsgBoxInformation.GetInstance().ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		CollectionAssert.AreEqual(new[] { true, true }, Save.LoadInformationHistory());
		Press(ObjMsgBoxInformation.GetInstance().ObjMsgBoxBase, 0);
		Assert.IsFalse(((TMP_Text)Get(newest, "_newText")).gameObject.activeSelf);
	}

	[Test]
	public void InformationOnAFirstRunHasNothingNewAndAShortHistoryGrowsUnread()
	{
		Launch();
		ObjMenuInformation info = ObjMenuInformation.GetInstance();
		// On a first run nothing is forced open and both entries are saved as read.
		info.LoadSaveData();
		Assert.IsFalse(info.IsForceDisplay);
		CollectionAssert.AreEqual(new[] { true, true }, Save.LoadInformationHistory());
		// An empty saved history grows to two unread entries and forces the display open.
		Save.SaveInformationHistory(new bool[0]);
		info.LoadSaveData();
		Assert.IsTrue(info.IsForceDisplay);
		CollectionAssert.AreEqual(new[] { false, false }, Save.LoadInformationHistory());
	}

	[Test]
	public void ReviewRequestClosedWaitsTenDaysAndReviewedOpensTheStorePage()
	{
		Launch();
		Assert.IsTrue(CtrlReview.GetInstance().IsReviewRequest());
		Title.OnClickButtonReview();
		StubHost.RunSeconds(1f);
		// Button 2 postpones the request by 240 hours, ten days, checked within five minutes.
		Press(ObjMsgBoxReview.GetInstance().ObjMsgBoxBase, 2);
		Assert.That(Save.LoadReviewRequestDateTime(), Is.EqualTo(DateTime.Now.AddHours(240)).Within(TimeSpan.FromMinutes(5)));
		Assert.IsFalse(CtrlReview.GetInstance().IsReviewRequest());
		Title.OnClickButtonReview();
		StubHost.RunSeconds(1f);
		// Button 0 pushes the request past nine years and opens the description box, whose first
		// button logs the store page opening.
		Press(ObjMsgBoxReview.GetInstance().ObjMsgBoxBase, 0);
		Assert.Greater(Save.LoadReviewRequestDateTime(), DateTime.Now.AddYears(9));
		Assert.AreSame(ObjMsgBoxReviewDescription.GetInstance().ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		Press(ObjMsgBoxReviewDescription.GetInstance().ObjMsgBoxBase, 0);
		StringAssert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.wordapp", Log);
	}

	[Test]
	public void ShareFromTheResultDetailSendsTheNetworkToTheActivity()
	{
		Launch();
		ObjMenuResultDetail.GetInstance().OnClickButtonShare();
		StubHost.RunSeconds(1f);
		ObjModalSns sns = ObjModalSns.GetInstance();
		Assert.IsTrue(sns.gameObject.activeSelf);
		// The Twitter button logs the share call with that network's name; Close then hides the
		// modal.
		sns.OnClickButtonTwitter();
		StringAssert.Contains("[Android] OpenShare Twitter", Log);
		sns.OnClickButtonClose();
		StubHost.RunSeconds(1f);
		Assert.IsFalse(sns.gameObject.activeSelf);
	}

	[Test]
	public void WordLookUpOpensTheChosenDictionaryExampleImageAndVoice()
	{
		Launch();
		// Category 0, stage 1 gives the unit view a live cell to take its first word from.
		CtrlQuestion.GetInstance().CurrentCategoryId = 0;
		CtrlQuestion.GetInstance().CurrentStageId = 1;
		Title.OnClickButtonMyViewUnits();
		Wait(() => StubHost.FindLive<ObjMenuViewUnits>() != null);
		ObjMenuViewUnitsCell cell = Live<ObjMenuViewUnitsCell>(ObjMenuViewUnits.GetInstance())[0];
		// The cell's own English word is what every look-up URL and the speech call must carry.
		string word = ((CtrlQuestion.DataScrollViewUnit)Get(cell, "_data"))._enWord;
		cell.OnClickDict();
		StringAssert.Contains("[UniWebView] load http://m.youdao.com/dict?le=eng&q=" + word, Log);
		cell.OnClickExample();
		StringAssert.Contains("[UniWebView] load https://translate.google.cn/#view=home&op=translate&sl=auto&tl=zh-CN&text=" + word, Log);
		cell.OnClickImageSearch();
		StringAssert.Contains("https://cn.bing.com/images/search?q=" + word, Log);
		cell.OnClickVoice();
		StubHost.RunSeconds(1f);
		StringAssert.Contains("[Android] OnSpeak " + word, Log);
		// Speaking the word leaves the voice icon setting off.
		Assert.IsFalse(Save.LoadIconVoice());
		// After SaveWordSiteDictionary(0) the same button opens its page through the Android side
		// instead of the web view.
		Save.SaveWordSiteDictionary(0);
		cell.OnClickDict();
		StringAssert.Contains("[Android] OnOpenURL http://m.iciba.com/" + word, Log);
	}

	[Test]
	public void DictionaryUrlsEscapeSpacesAndAnUnknownSiteFallsBackAndResetsTheChoice()
	{
		Launch();
		// A space in the word becomes %20 in the dictionary URL.
		Assert.AreEqual("https://www.ldoceonline.com/dictionary/look%20up", ModelWordDictionary.GetWordDictionaryUrl("look up", ModelWordDictionary.EDictionarySite.Longman));
		Save.SaveWordSiteExample(3);
		// Example site 3 gets the fallback URL shown, and the saved choice is reset to 0.
		Assert.AreEqual("http://m.iciba.com/run", ModelWordDictionary.GetWordExampleUrl("run", 3));
		Assert.AreEqual(0, Save.LoadWordSiteExample());
	}

	[Test]
	public void ExternalPagesOpenInTheWebViewOrBrowserAndOtherAppPromotionSetsItsDate()
	{
		Launch();
		// The privacy button opens its page through OpenURL, while the settings' other-app button
		// loads its page in the web view.
		Title.OnClickButtonYinSi();
		StringAssert.Contains("OpenURL: http://www.game-publisher.example/yxys2019123.html", Log);
		Title.OnClickButtonSetting();
		Wait(() => StubHost.FindLive<ObjMenuSetting>() != null);
		ObjMenuSetting.GetInstance().OnClickButtonOtherApp();
		StringAssert.Contains("[UniWebView] load https://www.taptap.com/app/175475", Log);

		// Opening the other-app page postpones the next prompt by 7 days; in the category menu's
		// box, button 2 sets 30 days and button 0 sets 180.
		Assert.That(Save.LoadCheckOtherAppDateTime(), Is.EqualTo(DateTime.Now.AddDays(7)).Within(TimeSpan.FromMinutes(5)));
		ObjMenuCategory.GetInstance().OnClickButtonOtherApp();
		StubHost.RunSeconds(1f);
		Press(ObjMsgBoxDefault.GetInstance().ObjMsgBoxBase, 2);
		Assert.That(Save.LoadCheckOtherAppDateTime(), Is.EqualTo(DateTime.Now.AddDays(30)).Within(TimeSpan.FromMinutes(5)));
		ObjMenuCategory.GetInstance().OnClickButtonOtherApp();
		StubHost.RunSeconds(1f);
		Press(ObjMsgBoxDefault.GetInstance().ObjMsgBoxBase, 0);
		Assert.That(Save.LoadCheckOtherAppDateTime(), Is.EqualTo(DateTime.Now.AddDays(180)).Within(TimeSpan.FromMinutes(5)));
	}

	[Test]
	public void AdsShowUntilAdRemovalIsPaidThroughAnOrderAndStayOffAfterARestart()
	{
		string dir = Launch(sdk: true);
		// Launched with the SDK and nothing bought, an ad is shown and the donation tip can still
		// be opened.
		StringAssert.Contains("[Android] OnShowAD", Log);
		Assert.IsFalse(Save.LoadPurchaseAdDisable());
		ObjTips tips = (ObjTips)Get(ObjMenuResult.GetInstance(), "_objTips");
		Save.SaveTipsIndex((int)ObjTips.ETips.Tips4_Donation);
		tips.Open();
		Assert.AreEqual(ObjTips.ETips.Tips4_Donation, Get(tips, "_tipsIndex"));
		tips.Close();

		Title.OnClickButtonShop();
		Wait(() => StubHost.FindLive<ObjMenuShop>() != null);
		// Item 1 is ad removal; paying its order and delivering the finish callback sets the flag
		// and closes the ad.
		ObjMenuShop.GetInstance().BuyItem01();
		ObjMenuShop.GetInstance().OnClickButtonSubscriptionItem();
		StubHost.RunSeconds(2f);
		string order = PlayerPrefs.GetString("OrderID");
		Assert.IsTrue(Servers.Server.PayOrder(order));
		GameObject.Find("GameSystem").SendMessage("Unity_Pay_FinishPayOrder", order);
		StubHost.RunSeconds(2f);
		Assert.IsTrue(Save.LoadPurchaseAdDisable());
		StringAssert.Contains("[Android] OnCloseAD", Log);

		// Cleared so only the relaunch's own log decides whether an ad was shown.
		_log.GetStringBuilder().Clear();
		Launch(dir, sdk: true);
		Assert.IsTrue(Save.LoadPurchaseAdDisable());
		StringAssert.DoesNotContain("[Android] OnShowAD", Log);
		tips = (ObjTips)Get(ObjMenuResult.GetInstance(), "_objTips");
		Save.SaveTipsIndex((int)ObjTips.ETips.Tips4_Donation);
		tips.Open();
		// With ads removed, a saved index on the donation tip opens Tips5_Reading00 instead.
		Assert.AreEqual(ObjTips.ETips.Tips5_Reading00, Get(tips, "_tipsIndex"));
	}

	[Test]
	public void SpeechDucksTheMusicAndItsRateLimitDropsOrDelaysQuickRepeats()
	{
		Launch();
		CtrlTTS tts = CtrlTTS.GetInstance();
		StubHost.RunSeconds(1f);
		// Cleared after a second so only the three Play calls below are in the log.
		_log.GetStringBuilder().Clear();
		tts.Play("alpha", true, false, false);
		StringAssert.Contains("[Android] OnSpeak alpha", Log);
		// The first call speaks at once and logs a CRI category change with it.
		StringAssert.Contains("[CRI] category", Log);
		tts.Play("beta", false, true, false);
		// With that one logged text removed, no other trace of beta may appear: the call with the
		// second flag set is dropped.
		StringAssert.DoesNotContain("beta", Log.Replace("Play  %^beta", ""));
		tts.Play("gamma", false, false, false);
		// Coming right after alpha, gamma is not spoken yet but follows within a second.
		StringAssert.DoesNotContain("OnSpeak gamma", Log);
		StubHost.RunSeconds(1f);
		StringAssert.Contains("[Android] OnSpeak gamma", Log);
	}

	[Test]
	public void StartUpChecksTheSpeechEngineAndEmoparOnlyWhenTheirDatesAreDue()
	{
		string dir = Launch();
		Assert.IsTrue(CtrlTTS.GetInstance().IsTtsInstall);
		// The first launch finds the speech engine and sets its next check 72 hours ahead; the
		// Emopar check is pushed beyond 90 years.
		Assert.That(Save.LoadCheckTtsDateTime(), Is.EqualTo(DateTime.Now.AddHours(72)).Within(TimeSpan.FromMinutes(5)));
		Assert.Greater(Save.LoadCheckEmoparDateTime(), DateTime.Now.AddYears(90));
		Assert.IsFalse(CtrlTTS.GetInstance().IsEmopaVolumeLow);
		_log.GetStringBuilder().Clear();
		Launch(dir);
		// On the relaunch neither date is due, and each check logs false.
		StringAssert.Contains("LoadCheckTtsDateTime() false", Log);
		StringAssert.Contains("LoadCheckEmoparDateTime() false", Log);
	}

	[Test]
	public void TheCategoryInfoHintShowsOnceAndTheBrushUpHintNeedsAnExamClear()
	{
		Launch();
		Title.OnClickButtonPractice();
		Wait(() => StubHost.FindLive<ObjMenuSelectMode>() != null);
		ObjMenuSelectMode.GetInstance().OnClickButtonModeReading();
		Wait(() => StubHost.FindLive<ObjMenuCategory>() != null);
		// Entering reading mode shows the category info hint as a bottom message and saves it as
		// seen; without an exam clear the brush-up hint stays unseen.
		Assert.IsTrue(Save.LoadViewMsgBoxMenuCategoryInfo());
		Assert.AreSame(ObjMsgBoxSimpleBottomMessage.GetInstance().ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		Assert.IsFalse(CtrlMsgBox.GetInstance().CheckMenuCategory());
		Assert.IsFalse(Save.LoadFirstViewBrushUpCategory());
	}

	[Test]
	public void ResultTipsCycleByTheSavedIndexAndSkipTheOtherModesTips()
	{
		Launch();
		ObjTips tips = (ObjTips)Get(ObjMenuResult.GetInstance(), "_objTips");
		Assert.IsFalse(tips.gameObject.activeSelf); // closed until its button opens it
		GameSystem.GetInstance().Mode = GameSystem.EMode.Reading;
		// In reading mode a saved index on a writing tip opens Tips0 instead, with its Tips0 child
		// shown.
		Save.SaveTipsIndex((int)ObjTips.ETips.Tips6_Writing00);
		tips.Open();
		Assert.AreEqual(ObjTips.ETips.Tips0_PrevButton, Get(tips, "_tipsIndex"));
		Assert.IsTrue(tips.transform.Find("Tips0").gameObject.activeSelf);
		tips.Close();
		// Closing saves the next index, 1, so the next Open shows Tips1_MoonTime.
		Assert.AreEqual(1, Save.LoadTipsIndex());
		tips.Open();
		Assert.AreEqual(ObjTips.ETips.Tips1_MoonTime, Get(tips, "_tipsIndex"));
	}

	[Test]
	public void StartUpBacksUpTheSaveAndRestoresItWhenTheFileIsLost()
	{
		string dir = Launch();
		Launch(dir);
		// The second launch backs the save up into PlayerPrefs under BackupSaveData.
		StringAssert.Contains("SetBackupSaveData OK", Log);
		Assert.AreNotEqual("", PlayerPrefs.GetString("BackupSaveData"));
		// With the file deleted, a start restores from that backup and asks to quit; the next
		// start finds the tutorial flag Launch saved.
		File.Delete(Path.Combine(dir, "saveData"));
		Program.Start(dir);
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.QuitRequested, 20f) || StubHost.QuitRequested);
		StringAssert.Contains("LoadBackupSaveData : Ok", Log);
		World.StartGame(dir);
		Assert.IsTrue(Save.LoadClearTutorial());
	}

	[Test]
	public void DebugPanelOptionsChangeWhatTheGameReads()
	{
		Launch();
		CtrlQuestion q = CtrlQuestion.GetInstance();
		q.CurrentCategoryId = 0;
		q.CurrentStageId = 1;
		// On a fresh save with stage 1 current, stage 2 is locked.
		Assert.IsTrue(q.CheckLockStage(2));
		try
		{
			// The finally restores the option even when the assertion fails, so stage locking
			// returns for the checks after it.
			SROptions.Current.ForceLockStageOff = true;
			Assert.IsFalse(q.CheckLockStage(2));
		}
		finally { SROptions.Current.ForceLockStageOff = false; }
		Assert.IsTrue(q.CheckLockStage(2));
		// Debug options write straight to the save: TipsIndex sets the saved tip index, and
		// ClearTutorial false makes the practice button bring up the tutorial.
		SROptions.Current.TipsIndex = 3;
		Assert.AreEqual(3, Save.LoadTipsIndex());
		SROptions.Current.ClearTutorial = false;
		Title.OnClickButtonPractice();
		StubHost.RunSeconds(1f);
		Assert.IsTrue(CtrlTutorial.GetInstance().gameObject.activeSelf);
	}
}

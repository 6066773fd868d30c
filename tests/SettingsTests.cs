/*
 * Walks the menus and settings modals of the running game by calling their click handlers and
 * pressing Escape, then checks what CtrlMenu, CtrlMsgBox, CtrlModal and CtrlSaveData hold. Launch
 * stands for a fresh app start on a data folder, marks the tutorial as cleared and waits until the
 * title is the settled menu. Shown, Open and Close each wait for a change to finish, with a
 * 15-second cap and a short run after it, so that the next action does not land in the middle of a
 * transition. Get reads private fields by reflection, and Selected tells which option toggle of a
 * group is on.
 */
using System;
using System.Reflection;
using NUnit.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Menu navigation, mode/category/stage selection and the settings modals, through the menus' handlers.</summary>
public class SettingsTests
{
	/// <summary>
	/// Public and non-public, instance and static, so Get can read any field whatever its access.
	/// </summary>
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	static GameSystem G { get { return GameSystem.GetInstance(); } }
	static CtrlSaveData Save { get { return CtrlSaveData.GetInstance(); } }
	static CtrlMenu Menu { get { return CtrlMenu.GetInstance(); } }

	/// <summary>
	/// Launch starts without the SDK, so after the whole fixture the flag is set back to true for
	/// whatever runs later.
	/// </summary>
	[OneTimeTearDown] public void RestoreSdk() { CtrlTTS.iSSDK = true; }

	// An app launch on that data folder (statics as a new process has them, no SDK) up to the title; tutorial cleared.
	static string Launch(string dir = null)
	{
		dir = dir ?? World.NewDataDir();
		World.NewProcess(false);
		World.StartGame(dir);
		Save.SaveClearTutorial(true);
		Shown(G.ObjMenuTitle);
		return dir;
	}

	/// <summary>
	/// GetField gives null for an unknown name, so a wrong field name ends in a
	/// NullReferenceException.
	/// </summary>
	static object Get(object o, string field) { return o.GetType().GetField(field, Any).GetValue(o); }
	/// <summary>
	/// The wait's result is asserted, so a timeout fails the test; the extra half second lets the
	/// end of the change run.
	/// </summary>
	static void Until(Func<bool> done) { Assert.IsTrue(StubHost.RunUntil(done, 15f)); StubHost.RunSeconds(0.5f); }
	/// <summary>
	/// A null _coroutine in CtrlMenu is what shows that the change has finished and not just
	/// started.
	/// </summary>
	static void Shown(ObjMenuBase menu) { Until(() => Menu.NewMenu == menu && menu.gameObject.activeSelf && null == Get(Menu, "_coroutine")); } // change done
	static void Back() { StubHost.PressKey(KeyCode.Escape); StubHost.RunSeconds(1f); }
	/// <summary>
	/// Runs the opening action, waits until the modal is active, then a second more; an empty
	/// action, as for the stage dialog, only waits for a modal that something else opens.
	/// </summary>
	static void Open(ObjModalBase modal, Action open) { open(); Until(() => modal.gameObject.activeSelf); StubHost.RunSeconds(1f); }
	/// <summary>
	/// Closes through the navigation's previous button, not the back key, and waits until the modal
	/// is inactive.
	/// </summary>
	static void Close(ObjModalBase modal) { G.ObjMenuNavigation.OnClickButtonPrev(); Until(() => !modal.gameObject.activeSelf); }

	// The value of the option toggle of that group on a modal that is on (the selection it shows).
	static int Selected(object modal, string groupField)
	{
		// Passing true also looks at inactive toggles; the first toggle that is on gives its
		// Value, and -1 means none is on.
		foreach (ObjToggle t in ((ObjToggleGroup)Get(modal, groupField)).GetComponentsInChildren<ObjToggle>(true))
			if (t.GetComponent<Toggle>().isOn) return t.Value;
		return -1;
	}

	static void ToCategories(bool writing)
	{
		G.ObjMenuTitle.OnClickButtonPractice();
		Shown(G.ObjMenuSelectMode);
		if (writing) G.ObjMenuSelectMode.OnClickButtonModeWriting(); else G.ObjMenuSelectMode.OnClickButtonModeReading();
		Shown(G.ObjMenuCategory);
	}

	static ObjMenuButtonCategory[] Categories() { return G.ObjMenuCategory.GetComponentsInChildren<ObjMenuButtonCategory>(false); } // ids 0, 1000
	/// <summary>
	/// Button.OnPointerClick does nothing for a button that is not active or interactable, so a tap
	/// here also depends on the button being live.
	/// </summary>
	static void Tap(Component button) { button.GetComponent<Button>().OnPointerClick(new PointerEventData(null)); } // as the event system delivers it

	[Test]
	public void TitleMenusOpenAndBackReturnsAlongTheMenuStack()
	{
		Launch();
		G.ObjMenuTitle.OnClickButtonSetting();
		Shown(G.ObjMenuSetting);
		// The settings screen shows version.bundleversion as its version text.
		Assert.AreEqual(version.bundleversion, ((TMP_Text)Get(G.ObjMenuSetting, "_textVersion")).text);
		// The store lists a newer version, whose box the title's check shows: the back key closes it first, then
		// the purchase modal, then leaves the settings.
		Open(G.ObjModalSettingIap, G.ObjMenuSetting.OnClickButtonIap);
		Assert.AreSame(G.ObjMsgBoxDefault.ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		Back();
		Assert.IsNull(CtrlMsgBox.GetInstance().ActiveMsgBox);
		Back();
		// The purchase modal counts as closed once no modal is active and it is inactive itself.
		Until(() => null == CtrlModal.GetInstance().ActiveModal && !G.ObjModalSettingIap.gameObject.activeSelf);
		Back();
		Shown(G.ObjMenuTitle);
		Assert.IsNull(CtrlMsgBox.GetInstance().ActiveMsgBox);

		// The first category menu shows its hint: the back key closes the hint before it leaves a menu.
		ToCategories(false);
		Assert.AreSame(G.ObjMsgBoxSimpleBottomMessage.ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		Back();
		Assert.IsNull(CtrlMsgBox.GetInstance().ActiveMsgBox);
		Assert.AreSame(G.ObjMenuCategory, Menu.NewMenu);
		// A box closed by the back key before its opening delay ends stays closed.
		G.ObjMenuCategory.OnClickButtonOtherApp();
		Back();
		Assert.IsFalse(G.ObjMsgBoxDefault.ObjMsgBoxBase.gameObject.activeSelf);
		Assert.AreSame(G.ObjMenuCategory, Menu.NewMenu);
		// A press and a release on the menu/back button together act as one tap and go back one
		// menu, to mode select.
		G.ObjMenuNavigation.OnPointerDownMenuOrBack();
		G.ObjMenuNavigation.OnPointerUpMenuOrBack();
		Shown(G.ObjMenuSelectMode);
		Back();
		Shown(G.ObjMenuTitle);
	}

	[Test]
	public void WritingModeOpensOnceAStageIsClearedAndListsTheWritingCategories()
	{
		Launch();
		G.ObjMenuTitle.OnClickButtonPractice();
		Shown(G.ObjMenuSelectMode);
		G.ObjMenuSelectMode.OnClickButtonModeWriting();
		StubHost.RunSeconds(1f);
		// Without a cleared stage, choosing writing only shows the lock hint: the mode stays
		// Reading and the menu does not change.
		Assert.AreEqual(((string[])Get(G.ObjMsgBoxSimpleBottomMessage, "_msgTexts"))[(int)ObjMsgBoxSimpleBottomMessage.EMessageIndex.WritingModeLockInfo],
			((TMP_Text)Get(G.ObjMsgBoxSimpleBottomMessage.ObjMsgBoxBase, "_textMeshText")).text);
		Assert.AreEqual(GameSystem.EMode.Reading, G.Mode);
		Assert.AreSame(G.ObjMenuSelectMode, Menu.NewMenu);

		// Two stages won with 3 stars (the count starts at -1).
		Save.SaveStageClearCount(1);
		// Back is pressed twice, then the test waits until the title is the settled menu.
		Back();
		Back();
		Shown(G.ObjMenuTitle);
		ToCategories(true);
		Assert.AreEqual(GameSystem.EMode.Writing, G.Mode);
		// Entering writing mode records the time of its first play.
		Assert.IsTrue(Save.IsExistWritingModeFirstPlayDateTime());
		// Closes the category menu's hint box, as in the first test.
		Back();
		Categories()[1].OnClick();
		Shown(G.ObjMenuPractice);
		// In writing mode the second category's id is 51000, where in reading mode it is 1000.
		Assert.AreEqual(51000, CtrlQuestion.GetInstance().CurrentCategoryId);
	}

	[Test]
	public void AStageOpensWithTheUnlockPassAndItsDialogChoosesTheMusicAndStartsIt()
	{
		Launch();
		ToCategories(false);
		Back();
		// Category 1000 is open without any pass.
		Assert.IsFalse(Categories()[1].IsLock);
		Tap(Categories()[1]);
		Shown(G.ObjMenuPractice);
		Assert.AreEqual(1000, CtrlQuestion.GetInstance().CurrentCategoryId);
		ObjMenuButtonStage[] stages = G.ObjMenuPractice.GetComponentsInChildren<ObjMenuButtonStage>(false);
		// Of its ten stages, only the first is open before the pass.
		Assert.AreEqual(new[] { false, true, true, true, true, true, true, true, true, true }, Array.ConvertAll(stages, s => s.IsLock));
		Tap(stages[1]);
		StubHost.RunSeconds(1f);
		// Tapping a locked stage opens the default box instead of the stage dialog, and Back
		// closes it.
		Assert.AreSame(G.ObjMsgBoxDefault.ObjMsgBoxBase, CtrlMsgBox.GetInstance().ActiveMsgBox);
		Back();

		// The pass (granted here) opens every stage; the list shows it when it opens again.
		Save.SavePurchaseUnlockAllStageFreePass(true);
		G.ObjMenuNavigation.OnClickButtonPrev();
		Shown(G.ObjMenuCategory);
		Categories()[1].OnClick();
		Shown(G.ObjMenuPractice);
		// The buttons taken before are still the ones listed, so their IsLock shows the state of
		// the reopened list.
		Assert.IsFalse(stages[1].IsLock);
		Tap(stages[1]);
		ObjModalSelectOption dialog = G.ObjModalSelectOption;
		// The tap above opens the dialog, so Open only waits for it.
		Open(dialog, () => { });
		// The toggle that is on has a value one more than CtrlSound's BgmId, yet
		// OnClickButtonSelectBgm(2) sets the id to 2 itself, in CtrlSound and in the save alike.
		Assert.AreEqual(CtrlSound.GetInstance().BgmId + 1, Selected(dialog, "_toggleGroup"));
		dialog.OnClickButtonSelectBgm(2);
		Assert.AreEqual(new[] { 2, 2 }, new[] { CtrlSound.GetInstance().BgmId, Save.LoadBgmId() });

		dialog.OnClickButtonPlay();
		Until(() => G.CtrlGame.activeSelf);
		// Stage index 1 of category 1000 plays as stage id 1001.
		Assert.AreEqual(1001, CtrlQuestion.GetInstance().CurrentStageData.stageId);
	}

	[Test]
	public void SoundSettingsAreSavedAppliedAndShownAgainAfterARestart()
	{
		string dir = Launch();
		G.ObjMenuTitle.OnClickButtonSetting();
		Shown(G.ObjMenuSetting);
		ObjModalSettingSound sound = G.ObjModalSettingSound;
		// A modal opened while a timed radial blur (the game start's) runs leaves that blur to end on time.
		CtrlOffScreen.GetInstance().StartRadialBlur(1f);
		Open(sound, G.ObjMenuSetting.OnClickButtonSound);
		StubHost.RunSeconds(1f);
		// The 1-second blur is started before the modal opens; two seconds later its filter is
		// off, so the modal did not keep it on.
		Assert.IsFalse(((Behaviour)Get(CtrlOffScreen.GetInstance(), "_cameraFilterPack_Blur_Radial_Fast")).enabled);
		// The defaults shown are toggles 5, 6, 7, 1 and 0 for BGM, SE, voice, ducking and ad.
		Assert.AreEqual(new[] { 5, 6, 7, 1, 0 }, new[] { Selected(sound, "_toggleGroupBgm"), Selected(sound, "_toggleGroupSe"),
			Selected(sound, "_toggleGroupVoice"), Selected(sound, "_toggleGroupDucking"), Selected(sound, "_toggleGroupAd") });
		sound.OnClickButtonVolumeBgm(3);
		sound.OnClickButtonVolumeSe(0);
		sound.OnClickButtonVolumeVoice(4);
		sound.OnClickButtonDucking(0);
		sound.OnClickButtonVolumeAd(1);
		// Voice option 4 gives a TTS volume of 0.4 at once.
		Assert.AreEqual(0.4f, CtrlTTS.GetInstance().Volume);

		Open(G.ObjModalSettingSoundReadingMode, sound.OnClickButtonObjModalSettingSoundReadingMode);
		Assert.AreEqual(0, Selected(G.ObjModalSettingSoundReadingMode, "_toggleGroupVoiceTiming"));
		G.ObjModalSettingSoundReadingMode.OnClickButtonVoiceTiming(5);
		Close(G.ObjModalSettingSoundReadingMode);
		Open(G.ObjModalSettingSoundWritingMode, sound.OnClickButtonObjModalSettingSoundWritingMode);
		Assert.AreEqual(1, Selected(G.ObjModalSettingSoundWritingMode, "_toggleGroupPlayAlphabetVoice"));
		G.ObjModalSettingSoundWritingMode.OnClickButtonPlayAlphabetVoice(0);
		Close(G.ObjModalSettingSoundWritingMode);
		Close(sound);

		Launch(dir);
		// After the restart the saved values follow the choices: BGM 3 is 0.2, SE 0 is 0, voice 4
		// is 0.4, ducking 0 is false, ad 1 is 1, voice timing 5 is -1 and alphabet voice 0 is
		// false.
		Assert.AreEqual(new object[] { 0.2f, 0f, 0.4f, false, 1f, -1f, false }, new object[] { Save.LoadVolumeBgm(), Save.LoadVolumeSe(),
			Save.LoadVolumeVoice(), Save.LoadDucking(), Save.LoadVolumeAd(), Save.LoadTimingVoice(), Save.LoadPlayAlphabetVoice() });
		// The launch applies the saved voice volume to TTS again.
		Assert.AreEqual(0.4f, CtrlTTS.GetInstance().Volume);
		sound = G.ObjModalSettingSound;
		G.ObjMenuTitle.OnClickButtonSetting();
		Shown(G.ObjMenuSetting);
		Open(sound, G.ObjMenuSetting.OnClickButtonSound);
		// The modal shows the saved choices again, not the defaults.
		Assert.AreEqual(new[] { 3, 0, 4, 0, 1 }, new[] { Selected(sound, "_toggleGroupBgm"), Selected(sound, "_toggleGroupSe"),
			Selected(sound, "_toggleGroupVoice"), Selected(sound, "_toggleGroupDucking"), Selected(sound, "_toggleGroupAd") });
		Open(G.ObjModalSettingSoundReadingMode, sound.OnClickButtonObjModalSettingSoundReadingMode);
		Assert.AreEqual(5, Selected(G.ObjModalSettingSoundReadingMode, "_toggleGroupVoiceTiming"));
	}

	[Test]
	public void VisualSettingsApplyAndAPaidColourIsOnlyPreviewedWithoutAPass()
	{
		Launch();
		G.ObjMenuTitle.OnClickButtonSetting();
		Shown(G.ObjMenuSetting);
		ObjModalSettingVisual visual = G.ObjModalSettingVisual;
		Open(visual, G.ObjMenuSetting.OnClickButtonVisual);
		// Visual level 2 is the default; brightness and colour show their saved values.
		Assert.AreEqual(new[] { 2, Save.LoadBrightnessLevel(), Save.LoadScreenColor() }, new[] { Selected(visual, "_toggleGroupVisualLevel"),
			Selected(visual, "_toggleGroupBrightnessLevel"), Selected(visual, "_toggleGroupScreenColor") });
		visual.OnClickButtonVisualLevel((int)CtrlScreen.EVisualLevel.Simple);
		Assert.IsTrue(CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel());
		visual.OnClickButtonBrightnessLevel(1);
		visual.OnClickButtonScreenColor(2);
		Assert.AreEqual(new[] { 1, 2 }, new[] { Save.LoadBrightnessLevel(), Save.LoadScreenColor() });

		// Unpaid: the colour shows, the upsell opens, and closing it goes back to colour 0.
		visual.OnClickButtonPurchaseScreenColor(9);
		StubHost.RunSeconds(0.5f);
		Assert.IsTrue(G.ObjMsgBoxPurchaseScreenColor.isOpen);
		// While the upsell is open, the saved colour is still the earlier 2, not the paid 9.
		Assert.AreEqual(2, Save.LoadScreenColor());
		Back();
		Assert.IsFalse(G.ObjMsgBoxPurchaseScreenColor.isOpen);
		Assert.AreEqual(0, Save.LoadScreenColor());

		// With the pass, colour 9 is saved at once and no upsell opens.
		Save.SavePurchaseScreenColorFreePass(true);
		visual.OnClickButtonPurchaseScreenColor(9);
		Assert.IsFalse(G.ObjMsgBoxPurchaseScreenColor.isOpen);
		Assert.AreEqual(9, Save.LoadScreenColor());
		visual.OnClickButtonVisualLevel((int)CtrlScreen.EVisualLevel.Normal);
		Assert.IsFalse(CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel());
	}

	[Test]
	public void CustomVisualDictionaryNoticeAndResultSortChoicesAreSaved()
	{
		Launch();
		G.ObjMenuTitle.OnClickButtonSetting();
		Shown(G.ObjMenuSetting);
		// The custom visual and dictionary modals open from buttons wired in the scene.
		ObjModalSettingVisualCustom custom = G.ObjModalSettingVisualCustom;
		Open(custom, custom.Open);
		Assert.AreEqual(Save.LoadBloom() ? 1 : 0, Selected(custom, "_toggleGroupBloom"));
		custom.OnClickButtonBloom(0);
		custom.OnClickButtonBlur(0);
		custom.OnClickButtonParticle(0);
		custom.OnClickButtonUiEffect(0);
		custom.OnClickButtonBreakScreen(0);
		custom.OnClickButtonBreakWord(0);
		custom.OnClickButtonVisibleMoon(0);
		// new bool[7] is seven false values: option 0 on each of the seven toggles switches that
		// effect off.
		Assert.AreEqual(new bool[7], new[] { Save.LoadBloom(), Save.LoadBlur(), Save.LoadParticle(), Save.LoadUiEffect(),
			Save.LoadBreakScreen(), Save.LoadBreakWord(), Save.LoadVisibleMoon() });
		Close(custom);

		Open(G.ObjModalSettingDictionary, G.ObjModalSettingDictionary.Open);
		// Dictionary and example sites both start at option 1.
		Assert.AreEqual(new[] { 1, 1 }, new[] { Selected(G.ObjModalSettingDictionary, "_toggleGroupDictionary"), Selected(G.ObjModalSettingDictionary, "_toggleGroupExample") });
		G.ObjModalSettingDictionary.OnClickDictionary(4);
		G.ObjModalSettingDictionary.OnClickExample(0);
		Assert.AreEqual(new[] { 4, 0 }, new[] { Save.LoadWordSiteDictionary(), Save.LoadWordSiteExample() });
		Close(G.ObjModalSettingDictionary);

		Open(G.ObjModalSettingNotice, G.ObjMenuSetting.OnClickButtonNotice);
		// Notices are on by default (option 1); option 0 saves them as off.
		Assert.AreEqual(1, Selected(G.ObjModalSettingNotice, "_toggleGroup"));
		G.ObjModalSettingNotice.OnClickButtonNotice(0);
		Assert.IsFalse(Save.LoadNotice());
		Close(G.ObjModalSettingNotice);

		ObjModalSettingViewUnitsSort sort = G.ObjModalSettingViewUnitsSort;
		Open(sort, sort.OpenFromResultMenu);
		// Opened from the results menu, the sort modal shows 6 and saves choice 5 as the results
		// order, while the word-list order stays at 0: the two orders are separate settings.
		Assert.AreEqual(6, Selected(sort, "_toggleGroupViewUnitsSort"));
		sort.OnClickViewUnitsSort(5);
		Close(sort);
		Assert.AreEqual(new[] { 5, 0 }, new[] { Save.LoadMenuResultViewUnitsSortOrder(), Save.LoadViewUnitsSortOrder() });
	}
}

using System;
using System.IO;
using NUnit.Framework;
using StubServers;
using TMPro;
using UnityEngine;

/// <summary>The settings that reach the stand-in servers: moving the save by upload and download, the input code, and the contact form.</summary>
public class BackendTests
{
	// A server of its own per test, so that one can go down and the code table starts empty.
	StubServer _server;
	/// <summary>
	/// The hosts setting in force before the test, kept so TearDown can restore it; otherwise later
	/// tests would keep sending requests to a disposed server.
	/// </summary>
	string _hosts;

	[SetUp]
	public void StartServer()
	{
		_server = StubServer.Start();
		_hosts = WWW.HostsOverride;
		WWW.HostsOverride = _server.HostsSetting;
	}

	[TearDown]
	public void StopServer()
	{
		WWW.HostsOverride = _hosts;
		// The server-down tests dispose the server themselves and null the field, so the check
		// keeps TearDown from disposing it a second time.
		if (_server != null) _server.Dispose();
	}

	// An app launch on that data folder, through the title (after its sign-in and order check) into the settings menu.
	static void Boot(string dataDir)
	{
		Program.Start(dataDir);
		// The 30-second bound covers the launch up to the title; the fixed six seconds after it
		// let the title's start-up work run before the settings button is pressed.
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuTitle>() != null, 30f));
		StubHost.RunSeconds(6f);
		StubHost.FindLive<ObjMenuTitle>().OnClickButtonSetting();
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuSetting>() != null, 10f));
		StubHost.RunSeconds(1f);
	}

	// A placeholder child named after the inspector field, as the scene would wire it.
	static T Child<T>(Component owner, string name) where T : Component
	{
		// Passing true includes inactive objects, so a hidden button or field is still found and
		// its activeSelf can be checked; the first match by name wins.
		foreach (T c in owner.GetComponentsInChildren<T>(true))
			if (c.gameObject.name == name) return c;
		// Assert.Fail throws, so the return below is never reached and only satisfies the
		// compiler.
		Assert.Fail("no " + name + " under " + owner.name);
		return null;
	}

	static string Shown(Component msgBox)
	{
		return Child<TMP_Text>(msgBox, "_textMeshText").text;
	}

	static void Press(Component msgBox, int button)
	{
		// Buttons are named _buttons followed by their index; invoking onClick directly fires the
		// handler even if the button is hidden or not interactable.
		Child<UnityEngine.UI.Button>(msgBox, "_buttons" + button).onClick.Invoke();
	}

	// Settings > data move > upload; waits for the box to show the outcome.
	static ObjMsgBoxDataMoveUpload Upload()
	{
		StubHost.FindLive<ObjMenuSetting>().OnClickButtonDataMove();
		StubHost.RunSeconds(0.5f);
		StubHost.FindLive<ObjModalSettingDataMove>().OnClickButtonUpload();
		ObjMsgBoxDataMoveUpload box = ObjMsgBoxDataMoveUpload.GetInstance();
		// The first button turning active is the sign that the upload has finished either way,
		// success or error.
		Assert.IsTrue(StubHost.RunUntil(() => Child<UnityEngine.UI.Button>(box, "_buttons0").gameObject.activeSelf, 10f));
		return box;
	}

	// Settings > data move > download, typing id and password, then start.
	static ObjMsgBoxDataMoveDownload Download(string id, string password)
	{
		StubHost.FindLive<ObjMenuSetting>().OnClickButtonDataMove();
		StubHost.RunSeconds(0.5f);
		StubHost.FindLive<ObjModalSettingDataMove>().OnClickButtonDownload();
		ObjMsgBoxDataMoveDownload box = ObjMsgBoxDataMoveDownload.GetInstance();
		Child<TMP_InputField>(box, "_idInputField").text = id;
		Child<TMP_InputField>(box, "_passwordInputField").text = password;
		Press(box, 2);
		// First waits for CtrlStorage to leave Running, then gives the box 1.5 s more to show its
		// outcome text before the caller reads it.
		Assert.IsTrue(StubHost.RunUntil(() => CtrlStorage.GetInstance().Status != CtrlStorage.EStatus.Running, 10f));
		StubHost.RunSeconds(1.5f);
		return box;
	}

	// Settings > input code: types the code and presses OK; the message box's final text.
	static string EnterCode(string code)
	{
		StubHost.FindLive<ObjMenuSetting>().OnClickButtonInputCode();
		StubHost.RunSeconds(0.5f);
		ObjModalSettingInputCode modal = StubHost.FindLive<ObjModalSettingInputCode>();
		Child<TMP_InputField>(modal, "_codeInputField").text = code;
		modal.OnClickButtonOk();
		ObjMsgBoxSimpleMessage box = ObjMsgBoxSimpleMessage.GetInstance();
		Assert.IsTrue(StubHost.RunUntil(() => Child<UnityEngine.UI.Button>(box, "_buttons0").gameObject.activeSelf, 10f));
		return Shown(box);
	}

	[Test]
	public void DownloadIntoAFreshFolderRestoresTheStageRecords()
	{
		Boot(World.NewDataDir());
		// Index 1 of the stage records is given non-default values and saved, so the upload
		// carries data that a fresh folder does not have.
		StagePlayInfo played = CtrlQuestion.GetInstance().StagePlayInfos[1];
		played._playCount = 3;
		played._highScore = 4321;
		played._scoreHistory[0] = 4321;
		CtrlSaveData.GetInstance().SaveStagePlayInfo(played);
		ObjMsgBoxDataMoveUpload up = Upload();
		string id = Child<TMP_InputField>(up, "_idInputField").text;
		string password = Child<TMP_InputField>(up, "_passwordInputField").text;
		// The id is 14 digits; the contact test reads the same pair as
		// CtrlStorage.UploadDateTimeStr and UploadSizeBytes.
		StringAssert.IsMatch("^[0-9]{14}$", id);

		string fresh = World.NewDataDir();
		Boot(fresh);
		// A high score of 0 on the fresh folder proves nothing reached it before the download.
		Assert.AreEqual(0, CtrlQuestion.GetInstance().StagePlayInfos[1]._highScore);
		ObjMsgBoxDataMoveDownload box = Download(id, password);
		Assert.AreEqual(CtrlStorage.EStatus.Ok, CtrlStorage.GetInstance().Status);
		Assert.AreEqual("数据已恢复。", Shown(box));
		// Button 1 after a restore makes the app ask to quit, so the restored records are checked
		// by booting the same folder again.
		Press(box, 1);
		Assert.IsTrue(StubHost.QuitRequested);

		Boot(fresh);
		StagePlayInfo restored = CtrlQuestion.GetInstance().StagePlayInfos[1];
		Assert.AreEqual(played._stageId, restored._stageId);
		Assert.AreEqual(3, restored._playCount);
		Assert.AreEqual(4321, restored._highScore);
		Assert.AreEqual(4321, restored._scoreHistory[0]);
	}

	[Test]
	public void DownloadWithAWrongPasswordLeavesTheSaveAlone()
	{
		string dir = World.NewDataDir();
		Boot(dir);
		ObjMsgBoxDataMoveUpload up = Upload();
		string id = Child<TMP_InputField>(up, "_idInputField").text;
		// The password is the uploaded size in bytes, a number; adding one (for example 136
		// becomes 137) makes a password that is certain to be wrong.
		long size = long.Parse(Child<TMP_InputField>(up, "_passwordInputField").text);
		byte[] before = File.ReadAllBytes(Path.Combine(dir, "saveData"));

		ObjMsgBoxDataMoveDownload box = Download(id, (size + 1).ToString());

		Assert.AreEqual(CtrlStorage.EStatus.Error, CtrlStorage.GetInstance().Status);
		Assert.AreEqual("下载失败。", Shown(box));
		// Comparing the save file byte for byte proves the failed download wrote nothing to it.
		CollectionAssert.AreEqual(before, File.ReadAllBytes(Path.Combine(dir, "saveData")));
		// After a failure only the first button is offered; the button that quits after a restore
		// stays hidden.
		Assert.IsTrue(Child<UnityEngine.UI.Button>(box, "_buttons0").gameObject.activeSelf);
		Assert.IsFalse(Child<UnityEngine.UI.Button>(box, "_buttons1").gameObject.activeSelf);
	}

	[Test]
	public void DownloadOfAnUnknownIdFails()
	{
		Boot(World.NewDataDir());
		// That id was never uploaded to this test's fresh server, so the request fails and the
		// server's 404 status ends up in ErrorMsgStr.
		Download("20000101000000", "136");
		Assert.AreEqual(CtrlStorage.EStatus.Error, CtrlStorage.GetInstance().Status);
		StringAssert.Contains("404", CtrlStorage.GetInstance().ErrorMsgStr);
	}

	[Test]
	public void UploadWithTheServerDownShowsTheError()
	{
		Boot(World.NewDataDir());
		// The server goes down after the boot, so only the upload meets it; the field is nulled
		// for TearDown.
		_server.Dispose();
		_server = null;

		ObjMsgBoxDataMoveUpload box = Upload();

		Assert.AreEqual(CtrlStorage.EStatus.Error, CtrlStorage.GetInstance().Status);
		Assert.AreEqual("上传失败。", Shown(box));
		// A failed upload leaves the id field empty.
		Assert.AreEqual("", Child<TMP_InputField>(box, "_idInputField").text);
	}

	[Test]
	public void UnknownCodeIsRefused()
	{
		Boot(World.NewDataDir());
		Assert.AreEqual("兑换码无效。", EnterCode("12345"));
		Assert.AreEqual(CtrlInputCode.EStatus.InvalidCode, CtrlInputCode.GetInstance().Status);
		// After a refused code the input modal stays open for another try.
		Assert.IsTrue(StubHost.FindLive<ObjModalSettingInputCode>() != null);
	}

	[Test]
	public void CodeInTheDatabaseTakesEffectAndGrantsNoPurchase()
	{
		// The arguments are the code, the effect it turns on and how many times it may be used, as
		// the count-limit test below shows with 1.
		_server.AddInputCode(777, "PurchaseAllInPack", 5);
		Boot(World.NewDataDir());

		Assert.AreEqual("兑换码已生效：获得全部装入包。", EnterCode("777"));

		Assert.AreEqual(CtrlInputCode.EStatus.PurchaseAllInPack, CtrlInputCode.GetInstance().Status);
		// The status shows the code's effect, yet the saved purchase flag stays false.
		Assert.IsFalse(CtrlSaveData.GetInstance().LoadPurchaseAllInPack());
	}

	[Test]
	public void MasteryEditCodeShowsTheWordListsPaletteThatEditsTheStage()
	{
		_server.AddInputCode(555, "EditWordMasterRate", 1);
		Boot(World.NewDataDir());
		EnterCode("555");

		ObjMenuTitle.GetInstance().OnClickButtonMyViewUnits();
		Assert.IsTrue(StubHost.RunUntil(() => StubHost.FindLive<ObjMenuViewUnits>() != null, 10f));
		StubHost.RunSeconds(1f);
		Assert.IsTrue(Child<Transform>(ObjMenuViewUnits.GetInstance(), "_rootEditWordMasterRate").gameObject.activeSelf);
		// The palette's second button, as the event system delivers a tap.
		Child<UnityEngine.UI.Button>(ObjMenuViewUnits.GetInstance(), "ButtonEditWordMasterRate1").OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
		Assert.AreEqual(100, CtrlQuestion.GetInstance().GetStagePlayInfoStageMasterRate());
		Assert.AreEqual(30000, CtrlQuestion.GetInstance().GetStagePlayInfoHighScore());
	}

	[Test]
	public void CodeOverItsCountLimitIsRefused()
	{
		_server.AddInputCode(888, "FpsDisplay", 1);
		Boot(World.NewDataDir());

		Assert.AreEqual("兑换码已生效。", EnterCode("888"));
		// One second passes before the same code is entered again.
		StubHost.RunSeconds(1f);
		Assert.AreEqual("兑换码无效。", EnterCode("888"));
		Assert.AreEqual(CtrlInputCode.EStatus.InvalidCode, CtrlInputCode.GetInstance().Status);
	}

	[Test]
	public void CodeWithTheServerDownIsAnError()
	{
		_server.AddInputCode(999, "SwitchBloom", 3);
		Boot(World.NewDataDir());
		_server.Dispose();
		_server = null;

		// The server being down shows the same text as an invalid code; only Status tells Error
		// apart from InvalidCode.
		Assert.AreEqual("兑换码无效。", EnterCode("999"));
		Assert.AreEqual(CtrlInputCode.EStatus.Error, CtrlInputCode.GetInstance().Status);
	}

	[Test]
	public void ContactBacksUpThenOpensTheFormWithIdAndPassword()
	{
		Boot(World.NewDataDir());
		// The URL is read from the console log line starting with "OpenURL: ", so console output
		// is captured; the finally block restores it even if the wait throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			StubHost.FindLive<ObjMenuSetting>().OnClickButtonContact();
			StubHost.RunUntil(() => log.ToString().Contains("OpenURL: "), 10f);
		}
		finally
		{
			Console.SetOut(console);
		}

		// Contact runs an upload first, which is why the status is Ok and the id and password come
		// from CtrlStorage.
		string id = CtrlStorage.GetInstance().UploadDateTimeStr;
		string pass = CtrlStorage.GetInstance().UploadSizeBytes.ToString();
		Assert.AreEqual(CtrlStorage.EStatus.Ok, CtrlStorage.GetInstance().Status);
		// The 9 skipped characters are the length of "OpenURL: "; the URL is the rest of that
		// line.
		string url = log.ToString().Substring(log.ToString().IndexOf("OpenURL: ") + 9).Split('\n')[0].Trim();
		StringAssert.StartsWith("https://docs.google.com/forms/d/e/FORM_ID_PLACEHOLDER/viewform?usp=pp_url&entry.485428648=", url);
		// Id and password are inside the URL as escaped JSON fields "Id" and "Pa".
		StringAssert.Contains(Uri.EscapeDataString("\"Id\":" + id), url);
		StringAssert.Contains(Uri.EscapeDataString("\"Pa\":" + pass), url);
		// The loading indicator shown during the backup is hidden once the form opens.
		Assert.IsFalse(GameSystem.GetInstance().ObjLoadingIndicator.gameObject.activeSelf);
	}
}

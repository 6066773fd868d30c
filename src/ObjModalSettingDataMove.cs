/*
 * Moves save data through CtrlStorage with polling coroutines. An upload opens a message box,
 * starts the upload, and after one second polls Status every frame while it is Running. It then
 * shows the upload date-time string and byte size in the box's two fields, or the error text. A
 * download starts from the download box through StartDownload; it reads those same two fields
 * back, polls the same way, and re-enables one button depending on the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObjModalSettingDataMove : ObjModalBase
{
  static private ObjModalSettingDataMove _instance = null;

  [SerializeField]
  private DOTweenAnimation _overlayImageFadeAnim;

  static public ObjModalSettingDataMove GetInstance()
  {
    if (null == _instance) {
      _instance = GameSystem.GetInstance().ObjModalSettingDataMove;
    }
    return _instance;
  }

  public void OnClickButtonClose()
  {
    Close();
  }

  public override void Open()
  {
    base.Open();
    gameObject.SetActive(true);
  }

  public override void Close()
  {
    base.Close();

    _overlayImageFadeAnim.DOPlayBackwards();
    GetComponent<CanvasFader>().Play(true, true, _onCompleteFadeout);
  }

  private void _onCompleteFadeout()
  {
    gameObject.SetActive(false);
  }

	protected override void OnEnable()
	{
    base.OnEnable();

    _overlayImageFadeAnim.DORestart(false);
    GetComponent<CanvasFader>().Play(false, true, null);

    StartAnimButtons();
  }

  public void OnClickButtonUpload()
  {
    // Each click starts a new coroutine, and no earlier upload coroutine is stopped.
    StartCoroutine(_upload());
  }

  private IEnumerator _upload()
  {
    ObjMsgBoxDataMoveUpload.GetInstance().Open(ObjMsgBoxDataMoveUpload.EMessageIndex.DataMoveUploading);
    ObjMsgBoxDataMoveUpload.GetInstance().SetButtonActive(false);

    CtrlStorage.GetInstance().UploadBackupSaveDataFile();

    // Status is first read after one second. If it ends up as something other than Ok or Error,
    // the button comes back with the uploading message still shown.
    yield return new WaitForSeconds(1f);

    while (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Running) {
      yield return null;
    }

    ObjMsgBoxDataMoveUpload.GetInstance().SetButtonActive(true);

    if (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Ok) {
      ObjMsgBoxDataMoveUpload.GetInstance().SetMessage((int)ObjMsgBoxDataMoveUpload.EMessageIndex.DataMoveUploadSuccess);
      // The date-time string goes in the ID field and the byte size in the password field;
      // _download parses those same two fields to request the file.
      ObjMsgBoxDataMoveUpload.GetInstance().IdText = CtrlStorage.GetInstance().UploadDateTimeStr;
      ObjMsgBoxDataMoveUpload.GetInstance().PasswordText = CtrlStorage.GetInstance().UploadSizeBytes.ToString();
      ObjMsgBoxDataMoveUpload.GetInstance().SetInputFieldActive(true);
    } else if (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Error) {
      ObjMsgBoxDataMoveUpload.GetInstance().SetMessage((int)ObjMsgBoxDataMoveUpload.EMessageIndex.DataMoveeUploadError,
                                                       CtrlStorage.GetInstance().ErrorMsgStr);
    }
  }

  public void OnClickButtonDownload()
  {
    ObjMsgBoxDataMoveDownload.GetInstance().Open(ObjMsgBoxDataMoveDownload.EMessageIndex.DataMoveDownloadInputInfo);
  }

  public void StartDownload()
  {
    StartCoroutine(_download());
  }

  private IEnumerator _download()
  {
    ObjMsgBoxDataMoveDownload.GetInstance().SetMessage((int)ObjMsgBoxDataMoveDownload.EMessageIndex.DataMoveDownloading);
    // All three buttons are off during the transfer. On Ok only button 1 comes back, and on Error
    // only button 0.
    ObjMsgBoxDataMoveDownload.GetInstance().SetButtonActive(false, 0);
    ObjMsgBoxDataMoveDownload.GetInstance().SetButtonActive(false, 1);
    ObjMsgBoxDataMoveDownload.GetInstance().SetButtonActive(false, 2);


    string dateTimeStr = string.Empty;
    long fileSize = 0;
    // Any failure to read or parse, such as a non-numeric, overflowing or null size, resets both
    // values to empty and 0, and the download is still requested with them. For example, "12a"
    // gives "" and 0.
    try {
      dateTimeStr = ObjMsgBoxDataMoveDownload.GetInstance().IdText;
      fileSize = Int64.Parse(ObjMsgBoxDataMoveDownload.GetInstance().PasswordText);
    }
    catch (Exception) {
      dateTimeStr = string.Empty;
      fileSize = 0;
    }
    CtrlStorage.GetInstance().DownloadBackupSaveDataFile(dateTimeStr, fileSize);

    yield return new WaitForSeconds(1f);

    // This uses the same per-frame polling as _upload; any other final status leaves all buttons
    // off.
    while (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Running) {
      yield return null;
    }

    if (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Ok) {
      ObjMsgBoxDataMoveDownload.GetInstance().SetMessage((int)ObjMsgBoxDataMoveDownload.EMessageIndex.DataMoveDownloadSuccess);
      ObjMsgBoxDataMoveDownload.GetInstance().SetButtonActive(true, 1);
    } else if (CtrlStorage.GetInstance().Status == CtrlStorage.EStatus.Error) {
      ObjMsgBoxDataMoveDownload.GetInstance().SetButtonActive(true, 0);
      ObjMsgBoxDataMoveDownload.GetInstance().SetMessage((int)ObjMsgBoxDataMoveDownload.EMessageIndex.DataMoveeDownloadError,
                                                         CtrlStorage.GetInstance().ErrorMsgStr);
    }
  }
}

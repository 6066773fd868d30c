/*
 * Shares to social networks either a screenshot with the fixed message or a score message built
 * from a random title, the game mode, the stage labels and the current score. ShareScreenShot runs
 * the Capture coroutine and shares the saved file from its callback. Twitter and Facebook posts go
 * through SocialWorker. Any result other than success falls back to ShareScoreOther, which copies
 * a bundled image from streaming assets into persistent storage and shares it with the store URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

using SocialConnector;
using SWorker;

/// <summary>
/// SNS投稿の管理
/// </summary>
public class CtrlSns : MonoBehaviour
{
	/// シングルトンインスタンス
	private static CtrlSns _instance = null;

	[SerializeField] string _snsImageFileName;

	[SerializeField] [Multiline] [Header( "SNSに投稿する文面" )] string _message = string.Empty;
	[SerializeField] [Multiline] [Header( "SNSに投稿するwebsite URL" )] string _url = string.Empty;
	[SerializeField] [Multiline] [Header( "SNSに投稿するappStore/google play URL" )] string _storeUrl = string.Empty;
	[SerializeField] [Multiline] [Header( "SNSに投稿するスコアシェアメッセージ" )] string _scoreShareMessage = string.Empty;
	[SerializeField] [Multiline] [Header( "SNSに投稿するタイトル文字配列" )] string[] _titleMessageArray;

	[SerializeField] [Multiline] [Header( "ハッシュタグ" )] string _tag = string.Empty;

	private const string _captureImageFileName = "image.png";
	string _captureImageFileNameFullPath = string.Empty;

	/// <summary>
	/// Finds the component on the object named GameSystem on first use and caches it, so later
	/// calls skip the scene search.
	/// </summary>
	public static CtrlSns GetInstance()
	{
		if (!_instance)
		{
			_instance = GameObject.Find( "GameSystem" ).GetComponent<CtrlSns>();
		}

		return _instance;
	}

	public IEnumerator Capture( string imageName, Action callback = null )
	{
		string imagePath = imageName;

		imagePath = Path.Combine( Application.persistentDataPath, imageName );

		// Deleting any old file first lets the polling loop below tell a new screenshot from a
		// leftover one.
		if (File.Exists( imagePath ))
		{
			File.Delete( imagePath );
		}

		ScreenCapture.CaptureScreenshot( imageName );

		float _latency = 0;
		float _latencyLimit = 2;

		// Polls for the file each frame and adds up frame time; at 60 frames a second the 2-second
		// limit is about 120 frames.
		while (_latency < _latencyLimit)
		{
			if (File.Exists( imagePath ))
			{
				break;
			}

			_latency += Time.deltaTime;
			yield return null;
		}

		// On timeout only a warning is logged: the path is still stored and the callback still
		// runs, even if the file is missing.
		if (_latency >= _latencyLimit)
		{
			Debug.LogWarning( "ERROR:Standby time has reached the maximum! " +
					"Screenshot has not been successfully saved!" );
		}

		_captureImageFileNameFullPath = imagePath;

		if (callback != null)
		{
			callback();
		}
	}

	public void ShareScreenShot()
	{
		var message = _message + _tag;

		// The share call sits in the callback so that it reads _captureImageFileNameFullPath only
		// after Capture has set it.
		StartCoroutine( Capture( _captureImageFileName, () =>
		{
			SocialConnector.SocialConnector.Share( message, _url, _captureImageFileNameFullPath );
		} ) );
	}

	public void ShareScoreTwitter()
	{
		var message = _createSnsScoreMessage();

		SocialWorker.PostTwitter( message, _url, null, resultSnsTwitterOrFacebook );
	}

	/// <summary>
	/// Success ends here. NotAvailable and Error both fall through to the generic share with the
	/// store URL and bundled image.
	/// </summary>
	private void resultSnsTwitterOrFacebook( SocialWorkerResult result )
	{
		if (result == SocialWorkerResult.Success)
		{
			Debug.Log( "[ms020 CtrlSns] SWorker.SocialWorkerResult.Success" );
			return;
		}
		else if (result == SocialWorkerResult.NotAvailable)
		{
			Debug.Log( "[ms020 CtrlSns] SWorker.SocialWorkerResult.NotAvailable" );
		}
		else
		{
			Debug.Log( "[ms020 CtrlSns] SWorker.SocialWorkerResult.Error" );
		}

		ShareScoreOther();
	}

	public void ShareScoreFacebook()
	{
		_createSnsScoreMessage();

		SocialWorker.PostFacebook( _url, null, resultSnsTwitterOrFacebook );
	}

	public void ShareScoreOther()
	{
		var message = _createSnsScoreMessage();

		StartCoroutine( _shareScoreOther( message, _storeUrl, Application.streamingAssetsPath + "/" + _snsImageFileName ) );
	}

	private IEnumerator _shareScoreOther( string message, string url, string streamAssetsImagePath )
	{
		string imagePath = streamAssetsImagePath;

		imagePath = Application.persistentDataPath + "/shareimage.png";

		WWW wwwImage;

		Debug.Log( "image load start" );

		// The image is read with WWW and then written out as a plain file, because the share call
		// takes a file path.
		wwwImage = new WWW( streamAssetsImagePath );

		yield return wwwImage;

		Debug.Log( "image load end bytes:" + wwwImage.bytes.Length + " error : " + wwwImage.error );

		File.WriteAllBytes( imagePath, wwwImage.bytes );

		Debug.Log( string.Format( "streamAssetsImagePath(src): '{0}' imagePath(dst): '{1}' ", streamAssetsImagePath, imagePath ) );

		SocialConnector.SocialConnector.Share( message, url, imagePath );

		yield break;
	}

	/// <summary>
	/// Builds the message as: random title, blank line, mode, category and stage on one line, score
	/// line, blank line, hashtag. Random.Range with int arguments excludes the upper bound, so
	/// index is below the array length.
	/// </summary>
	private string _createSnsScoreMessage()
	{
		var index = UnityEngine.Random.Range( 0, _titleMessageArray.Length );
		var message = _titleMessageArray[ index ] + System.Environment.NewLine;
		message += System.Environment.NewLine;

		// モードのテキスト生成
		if (GameSystem.GetInstance().IsModeWriting())
		{
			message += "Writing mode ";
		}
		else
		{
			message += "Reading mode ";
		}

		message += CtrlGameUi.GetInstance().ObjGameUiStageNameLabel.CategoryText + " ";
		message += CtrlGameUi.GetInstance().ObjGameUiStageNameLabel.StageText + System.Environment.NewLine;
		message += "score : " + CtrlScore.GetInstance().Score.ToString() + System.Environment.NewLine;

		// あとはタグの生成
		message += System.Environment.NewLine;
		message += _tag;

		Debug.Log( message );

		return message;
	}
}

// Stand-in for SWorker (SocialWorker): posting through the Twitter / Facebook apps. The stand-in device
// has neither app installed, so each post is logged and answers NotAvailable on the next frame.
using System;
using UnityEngine;

namespace SWorker
{
	public enum SocialWorkerResult
	{
		Success,
		NotAvailable,
	}

	public class SocialWorker
	{
		private static int _generation;

		static SocialWorker()
		{
			StubHost.WorldReset += () => _generation++;
		}

		public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult = null)
		{
			Debug.Log("[SocialWorker] Twitter post: " + message + " | " + url + " | " + imagePath + " -> app not installed");
			_answer(onResult, SocialWorkerResult.NotAvailable);
		}

		public static void PostFacebook(string url, string imagePath, Action<SocialWorkerResult> onResult = null)
		{
			Debug.Log("[SocialWorker] Facebook post: " + url + " | " + imagePath + " -> app not installed");
			_answer(onResult, SocialWorkerResult.NotAvailable);
		}

		private static void _answer(Action<SocialWorkerResult> onResult, SocialWorkerResult result)
		{
			if (onResult == null)
			{
				return;
			}
			int generation = _generation;
			Action tick = null;
			tick = () =>
			{
				StubHost.FrameTick -= tick;
				if (generation == _generation)
				{
					onResult(result);
				}
			};
			StubHost.FrameTick += tick;
		}
	}
}

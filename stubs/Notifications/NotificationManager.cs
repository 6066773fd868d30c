// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): the device's local
// notifications. A scheduled notification is logged, and logged again as shown once its delay has
// passed in unscaled game time; CancelAll drops the pending ones.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon
	{
		Star,
	}

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Ticker;
		public bool Sound;
		public bool Vibrate;
		public bool Light;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
		public string LargeIcon;
	}

	public static class NotificationManager
	{
		private class Pending
		{
			public NotificationParams notification;
			public double secondsLeft;
		}

		private static readonly List<Pending> _pending = new List<Pending>();

		static NotificationManager()
		{
			StubHost.WorldReset += () => _pending.Clear();
			StubHost.FrameTick += _tick;
		}

		public static int SendCustom(NotificationParams notificationParams)
		{
			_pending.Add(new Pending { notification = notificationParams, secondsLeft = notificationParams.Delay.TotalSeconds });
			Debug.Log("[Notification] scheduled #" + notificationParams.Id + " in " + notificationParams.Delay
				+ ": " + notificationParams.Title + " / " + notificationParams.Message);
			return notificationParams.Id;
		}

		public static void CancelAll()
		{
			Debug.Log("[Notification] cancel all (" + _pending.Count + " pending)");
			_pending.Clear();
		}

		/// <summary>
		/// Here a notification is only a log line, shown while StubHost raises FrameTick; the
		/// library hands it to Android, which shows it even when the app is not running.
		/// </summary>
		private static void _tick()
		{
			for (int i = 0; i < _pending.Count; i++)
			{
				Pending p = _pending[i];
				p.secondsLeft -= Time.unscaledDeltaTime;
				if (p.secondsLeft <= 0)
				{
					_pending.RemoveAt(i--);
					Debug.Log("[Notification] shown #" + p.notification.Id + ": " + p.notification.Title + " / " + p.notification.Message);
				}
			}
		}
	}
}

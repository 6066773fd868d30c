/*
 * Schedules local notifications through NotificationManager. CreateSchedule cancels every pending
 * notification, then queues one per configured message after a delay of whole days, plus one for
 * when the review stage becomes playable.
 */
using UnityEngine;
using System;

using Assets.SimpleAndroidNotifications;

public class CtrlLocalNotification : MonoBehaviour
{
	private static CtrlLocalNotification _instance = null;

	[SerializeField]
	[Header("ローカル通知のメッセージ文")]
	string[] _messages;
	[SerializeField]
	[Header("ローカル通知のタイトル文(androidのみ)")]
	string[] _titles;
	[SerializeField]
	[Header("ローカル通知の送信時間(日数指定)")]
	int[] _days;
    [SerializeField]
    [Header("ローカル通知(復習モードがプレイできるようになった)のメッセージ文")]
    string _messageBrushUp;
    [SerializeField]
    [Header("ローカル通知(復習モードがプレイできるようになった)のタイトル文")]
    string _titleBrushUp;

	public static CtrlLocalNotification GetInstance(){
		return _instance;
	}

	void Awake(){
		// Takes the component from the object named GameSystem, which need not be this one.
		_instance = GameObject.Find("GameSystem").GetComponent<CtrlLocalNotification>();
	}

    public void SetLocalNotificationRegister()
    {
    }

    public void ClearLocalNotification()
	{
		Debug.Log( "ClearLocalNotification" );
		NotificationManager.CancelAll();
	}
	
	public void SendLocalNotification( string title, string message, int second )
	{
		Debug.Log( "SendLocalNotification second:" + second + " title:" + title + " message:" + message );

		// Each notification gets a random id, and its delay is the given number of seconds.
		var notificationParams = new NotificationParams
		{
			Id						= UnityEngine.Random.Range( 0, int.MaxValue ),
			Delay					= System.TimeSpan.FromSeconds( second ),
			Title					= title,
			Message					= message,
			Ticker					= "Ticker",
			Sound					= true,
			Vibrate					= false,
			Light					= true,
			SmallIcon				= NotificationIcon.Star,
			SmallIconColor			= Color.yellow,
			LargeIcon				= "app_icon"
		};
		
		NotificationManager.SendCustom( notificationParams );
	}
	
	public void CreateSchedule()
	{
		ClearLocalNotification();
        int SecondOfDay = 24 * 60 * 60;
		for( int i = 0; i < _messages.Length; i++ ){
			string title	= _titles[ i ];
			string message	= _messages[ i ];
			// _titles and _days are read at the same index as _messages, so both need at least as
			// many entries. For example, 2 days gives 172800 seconds, and a value above 24855 days
			// overflows int.
			int second		= SecondOfDay * _days[ i ];
			SendLocalNotification( title, message, second );
		}
        // 復習モード解放通知
        double brushupSecond = CtrlWordDataHistory.GetInstance().GetDateTimePlayEnableBrushUpStage().TotalSeconds;
        // Only a wait longer than half a second is scheduled, and the seconds are truncated to
        // int.
        if( 0.5f < brushupSecond ){
            SendLocalNotification( _titleBrushUp, _messageBrushUp, (int)brushupSecond );
        }
	}
}

// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject and the publisher's Android activity behind them:
// sign-in answers with a session for this device, payment answers unpaid, logout answers back, everything else is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const string ActivityName = "currentActivity";
        private const string DeviceIdFile = "android_device_id";
        private static readonly List<Action> pending = new List<Action>();
        private static bool ticking;

        private readonly string name;

        static AndroidJavaObject()
        {
            StubHost.WorldReset += () =>
            {
                StubHost.FrameTick -= Deliver;
                lock (pending)
                {
                    pending.Clear();
                    ticking = false;
                }
            };
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            // The arguments are ignored here, unlike Unity, where the constructor creates a Java
            // object of that class from them.
            name = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return Value<T>(fieldName);
        }

        public T Get<T>(string fieldName)
        {
            return Value<T>(fieldName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + methodName + Describe(args));
            // Unity invokes the named Java method and returns its result; this stub only logs and
            // returns Value's default for T.
            return Value<T>(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + methodName + Describe(args));
            // Unity's void Call runs the Java method. Here only the currentActivity object reacts,
            // and only to three method names, which it answers through Answer.
            if (name != ActivityName) return;
            if (methodName == "OnLogin") Answer("Unity_Login_State", LoginJson());
            else if (methodName == "OnLogout") Answer("Unity_Logout_State", null);
            else if (methodName == "OnPay") Answer("Unity_Pay_Failed", "unpaid: " + (args != null && args.Length > 0 ? args[0] : ""));
        }

        /// <summary>
        /// The body is empty here, while Unity's Dispose releases the JNI reference held for the
        /// Java object.
        /// </summary>
        public void Dispose()
        {
        }

        // Objects chain (a member that is an object gives an object named after it); numbers are 0, strings empty.
        // So the installed-package list is empty (size 0) and volumes read 0.
        private static T Value<T>(string memberName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(memberName);
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }

        private static string Describe(object[] args)
        {
            if (args == null || args.Length == 0) return "";
            return " " + string.Join(" ", args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).name : Convert.ToString(a)));
        }

        // The activity answers through UnitySendMessage to the GameSystem object on the next frame.
        private static void Answer(string method, string value)
        {
            lock (pending)
            {
                pending.Add(() =>
                {
                    Debug.Log("[Android] -> GameSystem." + method + (value == null ? "" : " " + value));
                    GameObject target = GameObject.Find("GameSystem");
                    if (target != null) target.SendMessage(method, value);
                });
                if (ticking) return;
                ticking = true;
            }
            StubHost.FrameTick += Deliver;
        }

        private static void Deliver()
        {
            StubHost.FrameTick -= Deliver;
            Action[] due;
            lock (pending)
            {
                due = pending.ToArray();
                pending.Clear();
                ticking = false;
            }
            foreach (Action a in due) a();
        }

        private static string LoginJson()
        {
            string data = "{\"sessionId\":\"" + Guid.NewGuid().ToString("N")
                + "\",\"channelId\":\"1000\",\"verifyId\":\"" + Guid.NewGuid().ToString("N")
                + "\",\"platformname\":\"自然注册\",\"deviceUniqueID\":\"" + DeviceId()
                + "\",\"gameId\":\"891\",\"pmtChannelId\":\"0\",\"IsSDKLogin\":\"1\"}";
            return "{\"state_code\":300,\"message\":\"登录成功\",\"data\":" + data + "}";
        }

        // A stable id for this device, kept in a file under persistentDataPath.
        private static string DeviceId()
        {
            string path = Path.Combine(Application.persistentDataPath, DeviceIdFile);
            if (File.Exists(path))
            {
                string id = File.ReadAllText(path).Trim();
                if (id.Length > 0) return id;
            }
            string created = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, created);
            return created;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

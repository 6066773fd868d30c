// Stand-in for UnityEngine.Application and RuntimePlatform: paths the host sets, an Android player, OpenURL to the log, Quit ends the loop.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        internal static string persistentPath = "";
        internal static string dataFolder;

        public static string persistentDataPath { get { return persistentPath; } }

        public static string dataPath
        {
            get
            {
                if (dataFolder == null) dataFolder = FindDataFolder();
                return dataFolder;
            }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always Android in this stub; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Only logs the URL in this stub; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { StubHost.RequestQuit(); }

        // The first ancestor of the binaries' folder that holds a data/ folder.
        private static string FindDataFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null)
            {
                string candidate = Path.Combine(dir.FullName, "data");
                if (Directory.Exists(candidate)) return candidate;
                dir = dir.Parent;
            }
            return Path.Combine(AppContext.BaseDirectory, "data");
        }
    }
}

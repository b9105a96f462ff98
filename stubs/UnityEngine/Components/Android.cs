// Stand-in for UnityEngine's AndroidJavaObject/AndroidJavaClass (no Java here): calls are only recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        // Host/tests: what "hasRewardAd" answers (only a test sets it), the id of the last "ShowVideoAd"
        // (-1: none), and every static call as "Name(arg,...)". All cleared by EngineHost.Reset.
        public static bool RewardAdReady;
        public static int LastVideoAdId = -1;
        public static readonly List<string> Calls = new List<string>();

        static AndroidJavaObject()
        {
            EngineHost.OnReset += delegate
            {
                RewardAdReady = false;
                LastVideoAdId = -1;
                Calls.Clear();
            };
        }

        internal AndroidJavaObject()
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "ShowVideoAd" && args != null && args.Length > 0 && args[0] is int)
            {
                LastVideoAdId = (int)args[0];
            }
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "hasRewardAd" && typeof(ReturnType) == typeof(bool))
            {
                return (ReturnType)(object)RewardAdReady;
            }
            return default(ReturnType);
        }

        // Unity's releases the Java reference; there is none here.
        public void Dispose()
        {
        }

        private static void Record(string methodName, object[] args)
        {
            Calls.Add(methodName + "(" + (args == null ? "" : string.Join(",", args)) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}

// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass, the bridge to the Android side, and for the phone
// behind it: the game's activity (UnityPlayer.currentActivity) answers each call that Platform makes as the phone
// would. The network is there (a test may turn it off through Driver.NetworkAccess); the time server's answer is
// this machine's clock, in seconds; billing completes nothing; no ad or video is ever ready and the game is not
// ads-free; the phone shows no fake loading; calls that only tell the phone something do nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (m_ClassName != Activity)
                throw new InvalidOperationException("AndroidJavaObject: no Java object " + m_ClassName + " on this phone.");
            return (T)Answer(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_ClassName != "com.unity3d.player.UnityPlayer" || fieldName != "currentActivity")
                throw new InvalidOperationException("AndroidJavaObject: no static field " + m_ClassName + "." + fieldName + " on this phone.");
            return (T)(object)new AndroidJavaObject(Activity);
        }

        const string Activity = "currentActivity";

        // What the phone answers to each call of the game's activity; null where the call only tells it something.
        static object Answer(string methodName)
        {
            switch (methodName)
            {
                case "CheckNetworkAccess":
                    return Driver.NetworkAccess;
                case "internalGetServerTime":
                    return Driver.NetworkAccess ? DateTime.Now.Ticks / 10000000 : -1L;
                case "internalGetTimeLeft":
                    return -1L;
                case "GetSDKVersion":
                    return 19;
                case "IsMultiTouchAvailable":
                    return true;
                case "internalIsFulScreenSmallReady":
                case "internalIsFullScreenSmallShowing":
                case "internalIsAdsFree":
                case "isAdReadyToDisplay":
                    return false;
                default:
                    return null;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

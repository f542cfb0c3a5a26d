// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass, the bridge to the Android activity. This build
// runs on no Android device, so every use says so by throwing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject()
        {
            throw NoDevice();
        }

        public void Call(string methodName, params object[] args)
        {
            throw NoDevice();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw NoDevice();
        }

        public T GetStatic<T>(string fieldName)
        {
            throw NoDevice();
        }

        internal static Exception NoDevice()
        {
            return new InvalidOperationException("AndroidJavaObject: not running on an Android device; there is no Java side to call.");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}

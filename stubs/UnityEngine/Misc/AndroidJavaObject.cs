// Stand-in for UnityEngine.AndroidJavaObject and UnityEngine.AndroidJavaClass (engine stand-in): they stand in for
// the Android device itself, answering the Java calls the game makes to read the device id.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A Java object on the stand-in device. It knows exactly the calls of Analytics.DeviceId:
    /// UnityPlayer.currentActivity, Activity.getContentResolver() and
    /// Settings.Secure.getString(resolver, "android_id"). Any other call throws, as a missing Java
    /// member does on a device.
    /// </summary>
    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        /// <summary>
        /// This device's android_id: 16 hex digits made from the machine name, so it is the same
        /// on every run on one machine.
        /// </summary>
        internal static string AndroidId
        {
            get
            {
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            }
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw Missing("field " + fieldName);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (className == "android.app.Activity" && methodName == "getContentResolver" && args.Length == 0)
            {
                return (ReturnType)(object)new AndroidJavaObject("android.content.ContentResolver");
            }
            throw Missing("method " + methodName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (className == "android.provider.Settings$Secure" && methodName == "getString" && args.Length == 2
                && args[0] is AndroidJavaObject resolver && resolver.className == "android.content.ContentResolver"
                && (args[1] as string) == "android_id")
            {
                return (ReturnType)(object)AndroidId;
            }
            throw Missing("static method " + methodName);
        }

        private Exception Missing(string what)
        {
            return new InvalidOperationException("The stand-in Android device has no " + what + " on " + className + ".");
        }
    }

    /// <summary>A Java class on the stand-in device, for its static members.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}

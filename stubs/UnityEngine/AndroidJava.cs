// Stand-in for Unity's UnityEngine.AndroidJavaClass / AndroidJavaObject: calls are handed to a stand-in of
// the app's Java bridge class (the one the game names), a "device" answering with plain values from this machine.
// Every call is logged to the console.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args) => AndroidDevice.Invoke(this, methodName, false, args);

        public T Call<T>(string methodName, params object[] args) => Convert<T>(AndroidDevice.Invoke(this, methodName, false, args));

        public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(AndroidDevice.Invoke(this, methodName, true, args));

        private static T Convert<T>(object value) => value is T t ? t : (T)System.Convert.ChangeType(value, typeof(T));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }

    // The Java side: the bridge class answers from this machine.
    internal static class AndroidDevice
    {
        internal static object Invoke(AndroidJavaObject target, string method, bool isStatic, object[] args)
        {
            object result = Answer(target, method, isStatic);
            string shown = result is AndroidJavaObject ? target.m_ClassName + " instance" : result?.ToString() ?? "(void)";
            string call = target.m_ClassName + "." + method + "(" + string.Join(", ", args) + ")";
            Debug.Log("[Android] " + call + " -> " + shown);
            return result;
        }

        private static object Answer(AndroidJavaObject target, string method, bool isStatic)
        {
            if (isStatic)
            {
                // The bridge's instance, of the class the game asked for.
                return method == "getInstance" ? new AndroidJavaObject(target.m_ClassName) : null;
            }
            switch (method)
            {
                case "GetChannel":
                    return "local";
                case "GetDeviceID":
                    return SystemInfo.deviceUniqueIdentifier;
                case "GetAndroidID":
                    return SystemInfo.deviceUniqueIdentifier.Substring(0, 16);
                case "GetImei":
                case "GetOaid":
                    // A desktop machine has neither an IMEI nor an advertising id.
                    return string.Empty;
                case "GetPositionID":
                    return Environment.MachineName;
                case "GetSign":
                    return BuildSignature();
                case "IsDebug":
                    return IsDebugBuild();
                case "GetUa":
                    return "Mozilla/5.0 (" + RuntimeInformation.OSDescription + "; " + RuntimeInformation.OSArchitecture + ") .NET/" + Environment.Version;
                default:
                    // hideSplashImage, showAddictionDialog, checkPermission, showToast, onRequestPermissionFinish ...: the call is logged.
                    return null;
            }
        }

        // The app signature stands for the build: a hash of the game assembly.
        private static string BuildSignature()
        {
            string file = typeof(AndroidDevice).Assembly.Location;
            byte[] data = !string.IsNullOrEmpty(file) && File.Exists(file)
                ? File.ReadAllBytes(file)
                : System.Text.Encoding.UTF8.GetBytes(typeof(AndroidDevice).Assembly.FullName ?? string.Empty);
            return System.Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant();
        }

        private static bool IsDebugBuild()
        {
            DebuggableAttribute d = typeof(AndroidDevice).Assembly.GetCustomAttribute<DebuggableAttribute>();
            return d != null && d.IsJITOptimizerDisabled;
        }
    }
}

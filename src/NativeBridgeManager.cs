/*
 * Static facade over one Android Java bridge object. The first call gets it from the Java class's
 * static getInstance method and caches it, and every later call reuses that instance. Most methods
 * forward a call by method name to the bridge and return its string or bool result, or make a void
 * call. The version, device model and OS come from Unity instead, and a few methods return fixed
 * values without touching Java.
 */
using UnityEngine;
using System;


public static class NativeBridgeManager
{

    /// <summary>
    /// Null until the first GetNativeBridge call; nothing resets it afterwards.
    /// </summary>
    private static AndroidJavaObject sNativeBridge;

    public static AndroidJavaObject GetNativeBridge()
    {
        if (sNativeBridge != null)
        {
            return sNativeBridge;
        }

        // Only reached when nothing is cached yet.
        AndroidJavaClass sNativeBridgeClass = new AndroidJavaClass("com.ralrilor.NativeBridge");
        sNativeBridge = sNativeBridgeClass.CallStatic<AndroidJavaObject>("getInstance");
        return sNativeBridge;
    }

    public static string GetChannel()
    {
        return GetNativeBridge().Call<String>("GetChannel");
    }

    public static String GetDeviceID()
    {
        return GetNativeBridge().Call<String>("GetDeviceID");
    }

    public static String GetImei()
    {
        return GetNativeBridge().Call<String>("GetImei");
    }

    public static String GetOaid()
    {
        return GetNativeBridge().Call<String>("GetOaid");
    }

    public static String GetAndroidID()
    {
        return GetNativeBridge().Call<String>("GetAndroidID");
    }

    public static String GetPositionID()
    {
        return GetNativeBridge().Call<String>("GetPositionID");
    }


    public static String GetSign()
    {
        return GetNativeBridge().Call<String>("GetSign");
    }

    public static bool IsDebug()
    {
        return GetNativeBridge().Call<bool>("IsDebug");
    }

    public static double GetSys()
    {
        return 0;
    }


    public static String GetVer()
    {
        return Application.version;
    }

    public static String getDev()
    {
        return SystemInfo.deviceModel;
    }


    public static String getOS()
    {
        return SystemInfo.operatingSystem;
    }


    public static void ShowSplash()
    {
    }

    public static void HideSplashView()
    {
        GetNativeBridge().Call("hideSplashImage");
    }


    public static String GetPkg()
    {
        return "SweetResort";
    }


    /// <summary>
    /// Makes the same Java call as GetDeviceID.
    /// </summary>
    public static String GetUid()
    {
        return GetNativeBridge().Call<String>("GetDeviceID");
    }

    public static int GetCategory()
    {
        return 0;
    }

    public static String GetUa()
    {
        return GetNativeBridge().Call<String>("GetUa");
    }

    public static void getAddTips()
    {
        GetNativeBridge().Call("showAddictionDialog");
    }

    public static void CheckPermission()
    {
        GetNativeBridge().Call("checkPermission");
    }

    public static void ShowToast(string msg)
    {
        // msg is passed as the only argument of the Java method.
        GetNativeBridge().Call("showToast", msg);
    }

    public static void onRequestPermissionFinish()
    {
        GetNativeBridge().Call("onRequestPermissionFinish");
    }
}

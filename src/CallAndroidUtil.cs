/*
 * Calls a named Java method, with any arguments, on the current Unity Android activity through a
 * lazily created shared instance that the setter can replace.
 */
using UnityEngine;

public  class CallAndroidUtil
{
    private static CallAndroidUtil instance;
    public static CallAndroidUtil GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new CallAndroidUtil();
            }
            return instance;
        }
        set => instance = value;
    }

    /// <summary>
    /// 调用安卓方法
    /// </summary>
    /// <param name="str">方法名</param>
    /// <param name="args">参数...</param>
    public  void CallAndroid(string str, params object[] args)
    {
        // The activity is fetched anew on each call, and both Java handles are disposed when it
        // returns.
        using (var jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var jo = jClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call(str, args);
        }
    }
}

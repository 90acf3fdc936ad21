/*
 * Forwards ad, support, more-games, hide and quit requests to the current Unity Android activity
 * as Java method calls. A lazily created, scene-persistent instance holds the activity;
 * CallAdEvent stores a callback under the ad type's integer and asks Java to play that ad, and
 * AdSuccessCallBack parses the same integer back to run it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidTool : MonoBehaviour
{
    public delegate void AdCallBack();

    private static string objName = "AndroidObj";
    private static string gameVideo1 = "GameVideo1";
    private static string interstitial = "ChaPing";

    private static AndroidTool _single;
    //开启广告
    AndroidJavaClass jc;
    AndroidJavaObject jo;
    private Dictionary<int, Delegate> actions;

    #region 初始化部分
    /// <summary>
    /// 初始化实例
    /// </summary>
    public static AndroidTool single
    {
        get
        {
            if (_single == null)
            {
                // AddComponent runs Awake at once, so actions and jo are set before the getter
                // returns; DontDestroyOnLoad keeps the stored callbacks across scene loads.
                var value = new GameObject(objName);
                _single = value.AddComponent<AndroidTool>();
                DontDestroyOnLoad(value);
            }
            return _single;
        }
    }
    /// <summary>
    /// 开启广告
    /// </summary>
    private void Awake()
    {
        actions = new Dictionary<int, Delegate>();
        // Each enum value gets a null entry, so an unregistered type reaches the null check in
        // AdSuccessCallBack rather than a missing-key error.
        foreach (AndroidToolEnum item in Enum.GetValues(typeof(AndroidToolEnum)))
        {
            actions.Add((int)item, null);
        }
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// 设置广告回调
    /// </summary>
    /// <param name="callBack"></param>
    public void CallAdEvent(AndroidToolEnum type, AdCallBack callBack)
    {
        // Assignment replaces any earlier callback for this type instead of combining with it.
        actions[(int)type] = callBack;
        PlayVideoAd(type);
    }
    /// <summary>
    /// 播放一个广告
    /// </summary>
    private void PlayVideoAd(AndroidToolEnum i = AndroidToolEnum.None)
    {
        int type = (int)i;
        Debug.Log(string.Format("视频广告{0}", i));
        jo.Call(gameVideo1, type + "");
    }
    public void Ad2Func()
    {
        Debug.Log("插屏广告");
        jo.Call(interstitial);
    }

    public void KeFu()
    {
        Debug.Log("Kefu");
        jo.Call("KeFu");
    }
    public void MoreGame()
    {
        Debug.Log("MoreGame");
        jo.Call("MoreGame");
    }
    public void Hide()
    {
        Debug.Log("Hide");
        jo.Call("Hide");
    }
    public void QuitGame()
    {
        Debug.Log("QuitGame");
        jo.Call("QuitGame");
    }
    void AdSuccessCallBack(string iStr = "0")
    {
        // The string carries the integer PlayVideoAd sent, so "2" selects actions[2]; a
        // non-numeric string makes int.Parse throw.
        int i = int.Parse(iStr);
        if (actions[i] == null)
        {
            throw new Exception(string.Format("此委托没有数据{0}", (AndroidToolEnum)i));
        }
        (actions[i] as AdCallBack).Invoke();

    }
    public void RemoveEvent(AndroidToolEnum type, AdCallBack callBack)
    {
        // Subtraction removes the last matching occurrence; without a match the entry is
        // unchanged, and removing the only one stores null.
        actions[(int)type] = (AdCallBack)actions[(int)type] - callBack;
    }
    #endregion
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using UnityEngine.UI;

public class AdsTest : View {

    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    public VoidDelegate OnClosed;
    public VoidDelegate OnRewarded;
    private ConcurrentQueue<Action> callbackQueue;

    public delegate void VoidDelegate();


    void Awake()
    {
        callbackQueue = new ConcurrentQueue<Action>();
        m_kMsgList=new List<string>() { "RequestAds", "ShowAds", "IsLoaded" };
        // jo stays null off Android; messages are only registered on Android, once the activity
        // is known, so a message sent before Start finds it.
        if (Application.platform == RuntimePlatform.Android)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        if (enabled && Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("UC注册事件！！！！！！！！");
            RegisterMessages(this, m_kMsgList);
        }
    }

    // 加载广告
    private void loadAd()
    {
        if (jo != null)
            jo.Call("loadAd");
    }

    // 显示广告
    private void showAd()
    {
        if (jo != null)
            jo.Call("showAd");
    }

    // 是否有广告缓存并且可以显示
    private bool hasCacheAd()
    {
        bool isLoaded=jo != null && jo.Call<bool>("hasCacheAd");
        return isLoaded;
    }

    public void UC_HandleRewardBasedVideoClosed()
    {
        Debug.Log("UC_关闭了广告。");
        // Starts loading the next ad as soon as one closes, so a cached ad is ready before the
        // next "ShowAds".
        loadAd();
        // Queued rather than invoked here because the native layer calls this method off the main
        // thread; Update runs the listener on the main thread. The queue is safe across threads.
        callbackQueue.Enqueue(delegate
            {
                Debug.Log("close");
                if (OnClosed != null)
                {
                    OnClosed();
                }
            });
    }

    public void UC_HandleRewardBasedVideoRewarded()
    {
        Debug.Log("UC_看完了，得到了奖励！");
        callbackQueue.Enqueue(delegate
        {
            Debug.Log("rewarded");
            if (OnRewarded != null)
            {
                OnRewarded();
            }
        });
    }

    void Update()
    {
        // Drains every pending callback each frame, so a close and a reward arriving together both
        // run in the order they were queued.
        Action kCallback;
        while (callbackQueue.TryDequeue(out kCallback))
        {
            kCallback();
        }
    }

    public override void OnMessage(IMessage kMsg)
    {
        switch(kMsg.Name)
        {
            case "RequestAds":
                if(jo == null)
                {
                    Debug.Log("jo is null");
                }
                else
                {
                    Debug.Log("jo is not null");
                }
                loadAd();
                break;
            case "ShowAds":
                showAd();
                break;
            case "IsLoaded":

                // Result goes to the "adsLoaded" PlayerPrefs key as 1 or 0 rather than being
                // returned, so callers read it from there after sending "IsLoaded".
                bool b=hasCacheAd();
                if(b)
                {
                    PlayerPrefs.SetInt("adsLoaded",1);
                }
                else
                {
                    PlayerPrefs.SetInt("adsLoaded", 0);
                }

                break;

        }
    }

    void OnDestroy()
    {
        // Removes what Awake registered on Android, even when the component was disabled since.
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("UC注册事件！！！！！！！！");
            RemoveMessages(this, m_kMsgList);
        }
    }
}

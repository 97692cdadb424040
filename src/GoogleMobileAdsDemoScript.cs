/*
 * Connects rewarded video ads to the message system. Awake registers for RequestAds, ShowAds and
 * IsLoaded, and Start initializes the ads SDK and subscribes handlers to the shared
 * RewardBasedVideoAd instance. A failed load or a closed ad requests the next ad at once, so that
 * another is kept ready. Closed and rewarded events are queued and run from Update, so OnClosed
 * and OnRewarded are invoked inside Unity's frame loop rather than from the SDK event. OnDestroy
 * undoes both the message registration and the subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleMobileAdsDemoScript : View
{
    /// <summary>
    /// Static and assigned in Start, so the message handlers below need Start to have run before
    /// any message arrives.
    /// </summary>
    public static RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Filled by the ad event handlers and drained in Update, first in, first out.
    /// </summary>
    private Queue<System.Action> callbackQueue = null;

    public delegate void VoidDelegate();
    /// <summary>
    /// Invoked from Update after the matching ad event; when left null, the event is only logged.
    /// </summary>
    public VoidDelegate OnClosed;
    public VoidDelegate OnRewarded;
    private void Awake()
    {
        callbackQueue = new Queue<System.Action>();
        m_kMsgList = new List<string>() { "RequestAds", "ShowAds", "IsLoaded" };
        if (this.enabled)
        {
            Debug.Log("admob注册事件！！！！！！！！");
            // OnDestroy removes them, whether or not the component is still enabled then.
            RegisterMessages(this, m_kMsgList);
        }
    }

    // Use this for initialization
    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        // Initialize the Google Mobile Ads SDK.  
        MobileAds.Initialize(appId);

        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // RewardBasedVideoAd is a singleton, so handlers should only be registered once; OnDestroy
        // removes them.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    private void RequestRewardedVideo()
    {
        Debug.Log("收到了广告请求，广告搜寻中bibibibi...");
        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);

    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("广告加载成功啦！！！！！！！");
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");

    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("广告加载失败了。。。。。。。。");
        // Retries at once with no delay or limit, so repeated failures keep sending requests.
        RequestRewardedVideo();
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);

    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("打开了广告。");
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
     
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");

    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("关闭了广告。");
        // Requests the next ad as soon as one closes, before the queued close callback runs.
        RequestRewardedVideo();


        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        callbackQueue.Enqueue(() => {
            Debug.Log("close");
            if (OnClosed != null)
            {
                OnClosed();
            }
        });

    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("看完了，得到了奖励！");
        // The reward type and amount are only logged; OnRewarded takes no arguments.
        string type = args.Type;
        double amount = args.Amount;

        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        callbackQueue.Enqueue(() =>
        {
            Debug.Log("rewarded");
            if (OnRewarded != null)
            {
                OnRewarded();
            }
        });

    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    private void GameOver()
    {
        // When no ad is loaded, nothing is shown and no callback fires.
        if (rewardBasedVideo.IsLoaded())
        {
            Debug.Log("广告加载成功，现在为您转播。");
            rewardBasedVideo.Show();
        } else
        {
            Debug.Log("广告加载失败了。。。。。");
        }
    }
    private void Update()
    {
        // Runs every queued callback each frame, including any that are queued while this loop
        // runs.
        while (this.callbackQueue.Count > 0)
        {
            this.callbackQueue.Dequeue()();
        }

    }
    public override void OnMessage(IMessage kMsg)
    {
        switch (kMsg.Name)
        {
            case "RequestAds":
                // Skips the request when an ad is already loaded.
                if (rewardBasedVideo.IsLoaded())
                    return;
                RequestRewardedVideo();
                break;
            case "ShowAds":
                GameOver();
                break;
            case "IsLoaded":
                if (rewardBasedVideo.IsLoaded())
                {
                    // The result is stored in PlayerPrefs under "adsLoaded" as 1 or 0 rather than
                    // returned.
                    PlayerPrefs.SetInt("adsLoaded", 1);
                }
                   
                else
                {
                    PlayerPrefs.SetInt("adsLoaded", 0);
                }
                       
                break;
            default:
                break;
        }
    }
    private void OnDestroy()
    {
        RemoveMessages(this, m_kMsgList);
        // Null when no instance has run Start yet.
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        }
    }

}

/*
 * Runs the app's banner, interstitial and rewarded-video ads as a persistent singleton. Awake
 * initializes the ads SDK, sets the empty callbacks and hooks the shared rewarded-video events
 * once; the Request methods then load an ad and Show methods display it. Each Request and Show
 * call first checks the player's purchase flags and returns early for buyers. Rewarded results
 * reach the caller only through AfterRewardedMethod and AfterRewardedFailMethod, so callers assign
 * those before calling RequestGlobal. Loaded flags and adFinished are shared between the request,
 * show and event-handler methods.
 */
using System;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine;

public class AdController : MonoBehaviour
{
    public static AdController Instance { get; set; }

    #region Exception Settings

    public bool isTestingEditorSucceed = true;

    #endregion
    #region IDs
    public List<string> bannerAdIds;
    public List<string> intersitialAdIds;
    public List<string> rewardedAdIds;
    public string AppID;
    public string BannerID;
    public string IntersitialID;
    public string GlobalID;
    #endregion

    public bool IsFromGame;
    public bool IsTesting;
    private BannerView bannerView = null;
    private InterstitialAd interstitial;
    private InterstitialAd pauseIntersitial = null;
    private InterstitialAd nextStageItersitial = null;
    private RewardBasedVideoAd multiplyReward;
    private RewardBasedVideoAd coinReward;
    private RewardBasedVideoAd reviveReward;
    private RewardBasedVideoAd alternativeReward;
    private RewardBasedVideoAd globalReward;

    public bool adFinished = false;

    #region IDtest
    public string BannerIDT;
    public string IntersitialIDT;
    public string RewardedGLobalIDT;
    #endregion

    public Action AfterRewardedMethod;
    public Action AfterRewardedFailMethod;

    public bool IsPlayedImmediately;

    public bool BannerLoaded;
    public bool IntersitialLoaded;
    public bool GlobalLoaded ;

    /// <summary>
    /// Sets the callbacks to empty lambdas first, so the handlers can always invoke them without a
    /// null check. The rewarded-video object is taken from the SDK's shared Instance, so its
    /// handlers are attached only here, once.
    /// </summary>
    void Awake()
    {
        AfterRewardedMethod = () => { };
        AfterRewardedFailMethod = () => { };
        MobileAds.Initialize(AppID);
        BannerIDT = "ca-app-pub-3940256099942544/6300978111";
        IntersitialIDT = "ca-app-pub-3940256099942544/1033173712";
        RewardedGLobalIDT = "ca-app-pub-3940256099942544/5224354917";
        Instance = this;
        DontDestroyOnLoad(this);
        globalReward = RewardBasedVideoAd.Instance;

        globalReward.OnAdLoaded += this.HandleRewardBasedVideoLoadedG;
        globalReward.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoadG;
        globalReward.OnAdOpening += this.HandleRewardBasedVideoOpenedG;
        globalReward.OnAdStarted += this.HandleRewardBasedVideoStartedG;
        globalReward.OnAdRewarded += this.HandleRewardBasedVideoRewardedG;
        globalReward.OnAdClosed += this.HandleRewardBasedVideoClosedG;
        globalReward.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplicationG;
    }

    // Start is called before the first frame update
    void Start()
    {

    }


    /// <summary>
    /// Skips loading entirely for players with hasPurchased. If PlayerController or its saved data
    /// can't be read, the exception is swallowed and the banner still loads.
    /// </summary>
    public void RequestBanner()
    {
        try { if (PlayerController.Instance.SavedData.hasPurchased) { return; } } catch (Exception e) { }

        // Both branches below overwrite this value, so the unit id always comes from BannerIDT
        // when IsTesting is set and from BannerID otherwise.
        string AdUnitId = "ca-app-pub-3940256099942544/6300978111";
        if (IsTesting)
        {
            AdUnitId = BannerIDT;
        }
        else
        {
            AdUnitId = BannerID;
        }
        bannerView = new BannerView(AdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdLoaded += this.HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        bannerView.OnAdOpening += this.HandleOnAdOpened;
        bannerView.OnAdClosed += this.HandleOnAdClosed;
        bannerView.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);


    }

    /// <summary>
    /// Needs a prior RequestBanner, because bannerView stays null until then.
    /// </summary>
    public void CloseBannerAd()
    {
        bannerView.Destroy();
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        BannerLoaded = true;
        print("HandleAdLoaded event received");
    }

    /// <summary>
    /// Clearing BannerLoaded here and on close lets other code tell whether a banner is currently
    /// up.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        BannerLoaded = false;
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        BannerLoaded = false;
        print("HandleAdClosed event received");
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    /// <summary>
    /// Builds a new InterstitialAd on every call and replaces the previous reference, so each shown
    /// ad is followed by a fresh request from the handlers below.
    /// </summary>
    public void RequestIntersitial()
    {
        try { if (PlayerController.Instance.SavedData.hasPurchased) { return; } } catch (Exception e) { }
        string AdUnitId = IntersitialIDT;
        if (IsTesting)
        {
            AdUnitId = IntersitialIDT;
        }
        else
        {
            AdUnitId = IntersitialID;
        }

        interstitial = new InterstitialAd(AdUnitId);
        interstitial.OnAdLoaded += this.HandleOnAdLoadedIntersitial;
        interstitial.OnAdFailedToLoad += this.HandleOnAdFailedToLoadIntersitial;
        interstitial.OnAdOpening += this.HandleOnAdOpenedIntersitial;
        interstitial.OnAdClosed += this.HandleOnAdClosedIntersitial;
        interstitial.OnAdLeavingApplication += this.HandleOnAdLeftApplicationIntersitial;
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void CloseIntersitial()
    {
        interstitial.Destroy();
    }

    /// <summary>
    /// Needs a prior RequestIntersitial, because interstitial stays null until then. If the ad
    /// hasn't finished loading, nothing is shown and no retry is made.
    /// </summary>
    public void ShowIntersitial()
    {
        try { if (PlayerController.Instance.SavedData.hasPurchased) { return; } } catch (Exception e) { }

        if (interstitial.IsLoaded())
        {
            interstitial.Show();

        }

    }

    public void HandleOnAdLoadedIntersitial(object sender, EventArgs args)
    {

    }

    public void HandleOnAdFailedToLoadIntersitial(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    /// <summary>
    /// Preloads the next interstitial as soon as this one opens and sends gameplay back to the menu
    /// while the ad covers the screen.
    /// </summary>
    public void HandleOnAdOpenedIntersitial(object sender, EventArgs args)
    {
        RequestIntersitial();
        GameplayController.Instance.BackToMenu();
    }

    public void HandleOnAdClosedIntersitial(object sender, EventArgs args)
    {
        RequestIntersitial();
    }

    public void HandleOnAdLeftApplicationIntersitial(object sender, EventArgs args)
    {
        RequestIntersitial();
        print("HandleAdLeftApplication event received");
    }


    /// <summary>
    /// Purchasers of the rewarded upgrade get AfterRewardedMethod run at once with no ad; unlike
    /// the reward path, the callback is not reset to empty here. With playImmedaitely set, the
    /// loaded handler shows the ad as soon as it arrives.
    /// </summary>
    public void RequestGlobal(bool playImmedaitely =false)
    {

        IsPlayedImmediately = playImmedaitely;

        try { if (PlayerController.Instance.SavedData.hasPurchasedRewarded) { AfterRewardedMethod();   return; } } catch (Exception e) { }
        string AdUnitId = RewardedGLobalIDT;
        if (IsTesting)
        {
            AdUnitId = RewardedGLobalIDT;
        }
        else
        {
            AdUnitId = GlobalID;
        }


        AdRequest request = new AdRequest.Builder().Build();
        globalReward.LoadAd(request, AdUnitId);
    }

    public void RequestGlobal(erewardedAdIds theAdId, bool playImmedaitely =false)
    {

        IsPlayedImmediately = playImmedaitely;

        try { if (PlayerController.Instance.SavedData.hasPurchasedRewarded) { AfterRewardedMethod();   return; } } catch (Exception e) { }

        string AdUnitId = RewardedGLobalIDT;
        if (IsTesting)
        {
            AdUnitId = RewardedGLobalIDT;
        }
        else
        {
            // The enum value is used as a list index, so the erewardedAdIds order must match the
            // order of rewardedAdIds; an enum value past the list end throws.
            AdUnitId = rewardedAdIds[(int)theAdId];
        }


        AdRequest request = new AdRequest.Builder().Build();
        globalReward.LoadAd(request, AdUnitId);
    }

    /// <summary>
    /// adFinished is cleared before showing so the close timer below can tell whether this showing
    /// paid out. The ad is shown only when both the local flag and the SDK report it loaded;
    /// otherwise the call does nothing.
    /// </summary>
    public void ShowGlobal()
    {
        adFinished = false;

            try { if (PlayerController.Instance.SavedData.hasPurchasedRewarded) { AfterRewardedMethod();   return; } } catch (Exception e) { }

            if (GlobalLoaded)
            {
                if (globalReward.IsLoaded())
                {
                    globalReward.Show();

                }

            }
    }



    #region VideoAds

    public void HandleRewardBasedVideoLoadedG(object sender, EventArgs args)
    {
        GlobalLoaded = true;
        if (IsPlayedImmediately)
        {
            ShowGlobal();
        }
    }

    /// <summary>
    /// A failed load runs the fail callback right away, so the caller hears back even though no ad
    /// opens.
    /// </summary>
    public void HandleRewardBasedVideoFailedToLoadG(object sender, AdFailedToLoadEventArgs args)
    {
        GlobalLoaded = false;
        Debug.Log("Failed");
        AfterRewardedFailMethod();
    }

    public void HandleRewardBasedVideoOpenedG(object sender, EventArgs args)
    {
        print(
            "HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStartedG(object sender, EventArgs args)
    {
        print(
            "HandleRewardBasedVideoStarted event received");
    }

    public int countDownID = -1;

    /// <summary>
    /// The rewarded event can arrive after the close event, so failure is decided only after a 1.5
    /// second grace period: if the reward handler hasn't set adFinished by then, the fail callback
    /// runs.
    /// </summary>
    public void HandleRewardBasedVideoClosedG(object sender, EventArgs args)
    {
        countDownID = LeanTween.value(0, 1f, 1.5f).setOnComplete(()=>
        {
            if(!adFinished)
                AfterRewardedFailMethod();
        }).uniqueId;
    }

    /// <summary>
    /// Cancels the pending close timer so the fail callback can't also fire, runs the reward
    /// callback, then swaps it for an empty lambda so a later reward won't repeat it. GlobalLoaded
    /// is cleared because a shown ad has to be loaded again.
    /// </summary>
    public void HandleRewardBasedVideoRewardedG(object sender, Reward args)
    {
        LeanTween.cancel(countDownID);
        AfterRewardedMethod();
        IsPlayedImmediately = false;
        GlobalLoaded = false;
        AfterRewardedMethod = () => { };
        adFinished = true;
    }

    public void HandleRewardBasedVideoLeftApplicationG(object sender, EventArgs args)
    {
        print(
            "HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion

}

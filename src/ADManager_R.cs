/*
 * Loads and shows Google Mobile Ads interstitial and rewarded video ads for the whole game, and
 * turns each rewarded view into 10 gold in the PlayerDBManager_R save. Start requests one of each.
 * ShowFullAD shows the interstitial when it is ready and requests a fresh one either way, while
 * the closed handler destroys the ad that was shown. The rewarded ad is the SDK's shared
 * RewardBasedVideoAd.Instance, so each copy attaches its handlers once, removes them in OnDestroy,
 * and reloads the next video when one closes.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds one interstitial and the shared rewarded ad. Each Awake replaces instance, so the newest
/// copy wins, and it survives scene loads; an older copy is destroyed.
/// </summary>
public class ADManager_R : MonoBehaviour {
    /// <summary>
    /// Set in Awake; other classes reach ShowFullAD through it, for example
    /// PlayerDBManager_R.adCheck.
    /// </summary>
    public static ADManager_R instance;

    /// <summary>
    /// Ad unit IDs read on every request: fullAdID in each RequestFull, videoAdID in each rewarded
    /// LoadAd.
    /// </summary>
    public string fullAdID;
    public string videoAdID;

    /// <summary>
    /// Replaced by a new object on each RequestFull, so it refers to the latest requested ad, not
    /// necessarily the one on screen.
    /// </summary>
    private InterstitialAd fullAdmob;
    /// <summary>
    /// Null until the first RequestReward; OnDestroy uses that to tell whether handlers were ever
    /// attached.
    /// </summary>
    private RewardBasedVideoAd rewardAdmob;

    /// <summary>
    /// When true, both request builders add "SIMULATOR" and testID as test devices.
    /// </summary>
    public bool isDebug = false;
    public string testID = "YOUR_TEST_DEVICE_ID";

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            // Destroying the older GameObject runs its OnDestroy, which detaches its handlers from
            // the shared rewarded ad, so only this copy's handlers pay out a reward.
            Destroy(instance.gameObject);
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        // The rewarded ad is shared, so a destroyed copy takes its handlers off it.
        if (this.rewardAdmob != null)
        {
            this.rewardAdmob.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            this.rewardAdmob.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            this.rewardAdmob.OnAdOpening -= HandleRewardBasedVideoOpened;
            this.rewardAdmob.OnAdStarted -= HandleRewardBasedVideoStarted;
            this.rewardAdmob.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            this.rewardAdmob.OnAdClosed -= HandleRewardBasedVideoClosed;
            this.rewardAdmob.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        }
    }

    /// <summary>
    /// ShowFullAD and ShowRewardAD dereference the ad fields set here, so they need Start to have
    /// run first.
    /// </summary>
    void Start(){
        RequestFull();
        RequestReward();
    }

    private void RequestFull()
    {
        // Each call builds a new ad object with its own five handlers; the previous object is left
        // to ShowFullAD or the closed handler to destroy.
        this.fullAdmob = new InterstitialAd(fullAdID);
        this.fullAdmob.OnAdLoaded += HandleInterstitialLoaded;
        this.fullAdmob.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        this.fullAdmob.OnAdOpening += HandleInterstitialOpened;
        this.fullAdmob.OnAdClosed += HandleInterstitialClosed;
        this.fullAdmob.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        AdRequest request;
        if(isDebug){
            request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice(testID).Build();
        }else{
            request = new AdRequest.Builder().Build();
        }
        // Loading is asynchronous: IsLoaded stays false until the SDK raises OnAdLoaded, and a
        // ShowFullAD before then takes the reload branch.
        this.fullAdmob.LoadAd(request);
    }

    public void ShowFullAD(){
        // Every call starts a new load. After showing, the next call has a fresh ad, and the shown
        // one is destroyed once closed; when nothing is loaded, this call destroys the unloaded ad
        // and only loads.
        if(fullAdmob.IsLoaded()){
            this.fullAdmob.Show();
            RequestFull();
        }else{
            this.fullAdmob.Destroy();
            RequestFull();
        }
    }

    /// <summary>
    /// The load, fail, open and leave handlers only log through print; only the closed handler acts
    /// on the ad.
    /// </summary>
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    /// <summary>
    /// sender is the ad that was shown; ShowFullAD has already pointed fullAdmob at the next
    /// request, so destroying fullAdmob here would discard that one instead.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");
        ((InterstitialAd)sender).Destroy();
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }

    private void RequestReward()
    {
        // Instance is shared, so the handlers are attached on the first call only. RequestReward
        // runs from Start and again after each video closes.
        if (this.rewardAdmob == null)
        {
            this.rewardAdmob = RewardBasedVideoAd.Instance;
            this.rewardAdmob.OnAdLoaded += HandleRewardBasedVideoLoaded;
            this.rewardAdmob.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            this.rewardAdmob.OnAdOpening += HandleRewardBasedVideoOpened;
            this.rewardAdmob.OnAdStarted += HandleRewardBasedVideoStarted;
            this.rewardAdmob.OnAdRewarded += HandleRewardBasedVideoRewarded;
            this.rewardAdmob.OnAdClosed += HandleRewardBasedVideoClosed;
            this.rewardAdmob.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        }

        AdRequest request;
        if (isDebug)
        {
            request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice(testID).Build();
        }else{
            request = new AdRequest.Builder().Build();
        }
        // The ad unit ID is passed with each load, because the shared object holds none of its
        // own.
        this.rewardAdmob.LoadAd(request, videoAdID);
    }

    /// <summary>
    /// When no video is ready, the call does nothing.
    /// </summary>
    public void ShowRewardAD()
    {
        if (this.rewardAdmob.IsLoaded())
        {
            this.rewardAdmob.Show();
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        // Loads the next video, so the next ShowRewardAD has one to show.
        RequestReward();
    }

    /// <summary>
    /// The fixed 10 gold ignores args.Amount, which is only logged; UpdateTextData refreshes any
    /// cached labels before the save writes the new total.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
		PlayerDBManager_R.Instance.gold += 10;
		PlayerDBManager_R.Instance.UpdateTextData();
		PlayerDBManager_R.Instance.SavePlayerData();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

	/// <summary>
	/// Shows a yes/no dialog through DialogUIManager, with LinkToReview as the yes action.
	/// </summary>
	private void PlayCntReview(){
		DialogUIManager.instance.SetYesNo("감사합니다!",
										"- 재미있게 즐기고 계신가요?\n" +
										"따뜻한 리뷰와 별점 5개는 제작사에 큰 힘이 됩니다.",
			LinkToReview);
	}

	/// <summary>
	/// Opens the store listing address through Application.OpenURL.
	/// </summary>
	private void LinkToReview(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.beldavik.travelsquare");
	}
}

/*
 * Shows ads and grants a money reward after a rewarded video, trying Chartboost first and then
 * Unity Ads for rewards or AdMob for interstitials. Every reward path finds the scene's current
 * ScoreListener, calls AddMoney, shows the money doubled and turns off its double button. Awake
 * initializes Unity Ads, and Start keeps one instance across scenes and caches interstitials. If
 * neither network has a video, the reward is granted once and a PlayerPrefs flag records it, which
 * HasRewardedVideo checks.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using ChartboostSDK;

public class Ads : MonoBehaviour
{
    InterstitialAd interstitial;
    ScoreListener scoreListener;
    static Ads instance;

    /// <summary>
    /// Raised by Chartboost through the subscription in OnEnable; the location and reward amount
    /// are ignored. The label is set after AddMoney, so money 50 shows "100".
    /// </summary>
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        scoreListener = (ScoreListener)FindObjectOfType(typeof(ScoreListener));
        scoreListener.AddMoney();
        scoreListener.moneyEarned.text = (scoreListener.money * 2).ToString();
        scoreListener.DoubleButtonOff();
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled or destroyed copy stops receiving
        // reward events.
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
    }

    void OnDisable()
    {
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
    }

    void Awake()
    {
        string gameId = "YOUR_UNITY_ADS_GAME_ID";

        Advertisement.Initialize(gameId);
    }

    void Start()
    {
        // Keeps one ad manager across scenes, so interstitials cached here stay usable.
        // The copy in a scene loaded again removes itself, so a reward is not granted once per copy.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
        Cache();
    }

    public void CacheRewarded()
    {
        Chartboost.cacheRewardedVideo(CBLocation.HomeScreen);
    }

    /// <summary>
    /// Tries Chartboost, then Unity Ads, then the one-time fallback. HasRewardedVideo checks in the
    /// same order.
    /// </summary>
    public void ShowRewarededVideo()
    {
        if (Chartboost.hasRewardedVideo(CBLocation.HomeScreen))
        {
            Chartboost.showRewardedVideo(CBLocation.HomeScreen);
        }

        else if (Advertisement.IsReady())
        {
            // Only the Unity path needs a result callback; Chartboost rewards arrive through the
            // event handler.
            ShowOptions options = new ShowOptions();
            options.resultCallback = AdCallbackhandler;
            Advertisement.Show(null, options);
        }

        else
        {
            scoreListener = (ScoreListener)FindObjectOfType(typeof(ScoreListener));
            scoreListener.AddMoney();
            scoreListener.moneyEarned.text = (scoreListener.money * 2).ToString();
            // Once this key exists, HasRewardedVideo no longer counts the fallback as available.
            PlayerPrefs.SetInt("OBREZARACING", 1);
            PlayerPrefs.Save();
            scoreListener.DoubleButtonOff();
            Application.OpenURL("http://www.facebook.com/SampleGameStudio/");
        }
    }

    void AdCallbackhandler(ShowResult result)
    {
        // Only Finished grants the reward; a skipped or failed ad gives nothing.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                scoreListener = (ScoreListener)FindObjectOfType(typeof(ScoreListener));
                scoreListener.DoubleButtonOff();
                scoreListener.AddMoney();
                scoreListener.moneyEarned.text = (scoreListener.money * 2).ToString();
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
        }
    }

    public bool HasRewardedVideo()
    {
        if (Chartboost.hasRewardedVideo(CBLocation.HomeScreen))
        {
            return true;
        }

        else if (Advertisement.IsReady())
        {
            return true;
        }

        else if (!PlayerPrefs.HasKey("OBREZARACING"))
        {
            return true;
        }

        else
        {
            return false;
        }
    }

    /// <summary>
    /// Each call replaces the previous interstitial with a new one and starts its load.
    /// </summary>
    private void RequestInterstitial()
    {
        // Interstitial ad unit ID
        string adUnitID = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        // Create an interstitial.
        interstitial = new InterstitialAd(adUnitID);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public void Cache()
    {
        Chartboost.cacheInterstitial(CBLocation.HomeScreen);
        RequestInterstitial();
    }

    /// <summary>
    /// Returns false when neither network is ready; it does not request a new ad. The AdMob branch
    /// uses the interstitial created by Cache, which Start calls.
    /// </summary>
    public bool ShowAd()
    {
        if (Chartboost.hasInterstitial(CBLocation.HomeScreen))
        {
            Chartboost.showInterstitial(CBLocation.HomeScreen);
            return true;
        }

        else if (interstitial.IsLoaded())
        {
            interstitial.Show();

            return true;
        }

        else
        {
            return false;
        }
    }
}

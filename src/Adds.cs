/*
 * Wraps the mobile ads SDK in one shared AdManager that owns a bottom banner, an interstitial and
 * the rewarded video. Init creates each ad object once, the Load methods request ads and the Show
 * methods display them. LoadBanner, ShowInterstitial, isLoadReward and ShowRewardVideo must run
 * after Init, because they use their ad without a null check. A completed rewarded video adds
 * coins and clears GameUi.isVideoShow, and closing it requests the next video.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

/// <summary>
/// Attribute with no members; the constructor discards its type argument, so applying it marks a
/// method and records nothing else.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type) { }
}

public class AdManager
{
    private InterstitialAd mInterstitial;
    private BannerView mBanner;
    private RewardBasedVideoAd mRewardVideo;

    public AdManager()
    {
    }

    /// <summary>
    /// Created when the class is first used, so Instance never returns null.
    /// </summary>
    private static AdManager sInstance = new AdManager();
    public static AdManager Instance { get { return sInstance; } }

    public void Init()
    {
        if (mBanner == null)
        {
            string adUnitBanner =
                "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT_ID";
            mBanner = new BannerView(
                adUnitBanner, AdSize.Banner, AdPosition.Bottom);
        }

        if (mInterstitial == null)
        {
            string adUnitID = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID";
            mInterstitial = new InterstitialAd(adUnitID);
        }

        if (mRewardVideo == null)
        {
            // The SDK's rewarded video object is a shared singleton, so handlers are attached only
            // on the first Init to avoid duplicate rewards.
            mRewardVideo = RewardBasedVideoAd.Instance;

            mRewardVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            mRewardVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        }
    }

    public void LoadBanner()
    {
        AdRequest ad = new AdRequest.Builder().Build();
        mBanner.LoadAd(ad);
    }

    public void ShowBanner()
    {
        if (mBanner != null)
        {
            mBanner.Show();
        }
    }

    public void HideBanner()
    {
        if (mBanner != null)
        {
            mBanner.Hide();
        }
    }

    public void LoadInterstitial()
    {
        // Skips the request when an interstitial is already loaded.
        if (mInterstitial != null && mInterstitial.IsLoaded() == false)
        {
            AdRequest request = new AdRequest.Builder().Build();
            mInterstitial.LoadAd(request);
        }
    }

    public void ShowInterstitial()
    {
        if (mInterstitial.IsLoaded())
        {
            mInterstitial.Show();
        }
    }

    public void LoadRewardVideo()
    {
        if (mRewardVideo != null && mRewardVideo.IsLoaded() == false)
        {
            AdRequest request = new AdRequest.Builder().Build();
            mRewardVideo.LoadAd(request, "ca-app-pub-XXXXXXXXXXXXXXXX/REWARDED_AD_UNIT_ID");
        }
    }

    public bool isLoadReward()
    {
        return mRewardVideo.IsLoaded();
    }

    public void ShowRewardVideo()
    {
        if (mRewardVideo.IsLoaded())
        {
            mRewardVideo.Show();
        }
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Each completed reward grants 2000 coins.
        CarLogic.mTotalCoin += 2000;
        GameUi.isVideoShow = false;
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // Requesting again on close keeps the next video ready.
        LoadRewardVideo();
    }
}

// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): no ad service is reached. Loading makes an
// ad ready at once; showing a loaded one prints a line and uses it up; a rewarded video then
// raises its reward and its close.
namespace GoogleMobileAds.Api;

public enum AdPosition { Bottom }

public class AdSize
{
	public static AdSize Banner = new AdSize();
}

public class AdRequest
{
	public class Builder
	{
		public AdRequest Build() => new AdRequest();
	}
}

public class Reward : System.EventArgs
{
}

public class BannerView
{
	public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
	public void LoadAd(AdRequest request) { }
	public void Show() => System.Console.WriteLine("ad: banner shown");
	public void Hide() => System.Console.WriteLine("ad: banner hidden");
}

public class InterstitialAd
{
	bool mLoaded;
	public InterstitialAd(string adUnitId) { }
	public void LoadAd(AdRequest request) => mLoaded = true;
	public bool IsLoaded() => mLoaded;

	public void Show()
	{
		mLoaded = false;
		System.Console.WriteLine("ad: interstitial shown");
	}
}

public class RewardBasedVideoAd
{
	static RewardBasedVideoAd sInstance = new RewardBasedVideoAd();
	public static RewardBasedVideoAd Instance => sInstance;

	bool mLoaded;
	public event System.EventHandler<Reward> OnAdRewarded;
	public event System.EventHandler<System.EventArgs> OnAdClosed;

	public void LoadAd(AdRequest request, string adUnitId) => mLoaded = true;
	public bool IsLoaded() => mLoaded;

	public void Show()
	{
		mLoaded = false;
		System.Console.WriteLine("ad: rewarded video shown");
		OnAdRewarded?.Invoke(this, new Reward());
		OnAdClosed?.Invoke(this, System.EventArgs.Empty);
	}
}

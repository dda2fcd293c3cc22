/*
 * What the game asks of the ad networks' adaptors, one interface per kind of ad: rewarded videos
 * answer with a RewardCallback (success, currency, amount), interstitials with an
 * InterstitialCallback once closed or failed.
 */
public delegate void RewardCallback(bool success, string currency, int amount);

public delegate void InterstitialCallback(bool success);

public enum VideoType
{
	NextRun
}

public interface IAdAdapter
{
}

public interface IIncentivisedAdInterface
{
	bool IsIncentivisedAdAvailable { get; }

	void BeginCheckAvailability();

	void PlayVideoForCurrency(RewardCallback callback);
}

public interface IInterstitialInterface
{
	void BeginCheckAvailability();

	void PrepareInterstitial();

	bool PlayInterstitial(VideoType type, InterstitialCallback callback);
}

public interface IBannerInterface
{
	bool IsBannerAvailable { get; }

	void ShowBanner();

	void HideBanner();
}

public interface IOfferWallInterface
{
	bool IsOfferWallAvailable { get; }

	void ShowOfferWall(RewardCallback callback);
}

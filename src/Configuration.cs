/*
 * The game's settings: the backend's address (environment variable MAZERUNNER_SERVER_URL, by
 * default the backend stand-in on this machine) and the ids the game is registered under with the
 * backend and the SDKs.
 */
public static class Configuration
{
	public static string ServerUrl { get; set; } = System.Environment.GetEnvironmentVariable("MAZERUNNER_SERVER_URL") ?? "http://127.0.0.1:8080/";

	public const string ApiAppId = "mazerunner2";
	public const string FacebookAppID = "100000000000001";
	public const string FlurryAndroidAppKey = "MAZERUNNER2FLURRYKEY";
	public const string MoPubPhoneBannerId = "mopub-phone-banner";
	public const string MoPubTabletBannerId = "mopub-tablet-banner";
	public const string MoPubPhoneInterstitialId = "mopub-phone-interstitial";
	public const string MoPubTabletInterstitialId = "mopub-tablet-interstitial";
	public const string SponsorPayAppId = "10001";
	public const string SponsorPaySecurityToken = "mazerunner2-sponsorpay-token";
}

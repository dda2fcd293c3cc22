/*
 * Callback signatures and enums for SponsorPay. They cover interstitial and Brand Engage request
 * outcomes, offer wall and engagement results, virtual currency deltas and errors, and native
 * exceptions. They also define log levels and the categories of a user profile.
 */
namespace SponsorPay 
{
	public delegate void InterstitialRequestResponseReceivedHandler (bool offersAvailable);
	public delegate void InterstitialRequestErrorReceivedHandler (string message);
	public delegate void InterstitialStatusErrorHandler (string message);
	public delegate void InterstitialStatusCloseHandler (string closeReason);

	public delegate void BrandEngageRequestErrorReceivedHandler (string message);
	public delegate void BrandEngageRequestResponseReceivedHandler (bool offersAvailable);

	public delegate void BrandEngageResultHandler (string message);
	public delegate void OfferWallResultHandler (string message);

	/// <summary>
	/// Delivers the change in coins together with the transaction id it belongs to.
	/// </summary>
	public delegate void DeltaOfCoinsResponseReceivedHandler (double deltaOfCoins, string transactionId);
	public delegate void SuccessfulCurrencyResponseReceivedHandler (SuccessfulCurrencyResponse response);
	public delegate void ErrorHandler (RequestError error);
	public delegate void NativeExceptionHandler (string message);

	/// <summary>
	/// Ordered from Verbose through Fatal, and ends with Off.
	/// </summary>
	public enum SPLogLevel 
	{
		Verbose,
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
		Off
	}

	public enum SPUserGender
	{
		male,
		female,
		other
	}

	public enum SPUserConnection 
	{
		wifi,
		/// <summary>
		/// The name is spelled three_g because a C# identifier cannot start with a digit.
		/// </summary>
		three_g
	}

	public enum SPUserEducation 
	{
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}

	public enum SPUserEthnicity 
	{
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}

	public enum SPUserMaritalStatus 
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}

	public enum SPUserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
}

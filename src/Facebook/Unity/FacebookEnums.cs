/*
 * HTTP verbs, open graph action types and share dialog modes used by the Facebook SDK.
 */
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public enum OGActionType
	{
		SEND,
		ASKFOR,
		TURN,
	}

	public enum ShareDialogMode
	{
		AUTOMATIC,
		NATIVE,
		WEB,
		FEED,
	}
}

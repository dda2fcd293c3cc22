/*
 * Defines the callback signatures for the outcome of Facebook initialisation and for Unity being
 * hidden or shown.
 */
using Facebook.Unity;

namespace Sticky.Utils.Facebook
{
	public delegate void FacebookInitializationCompleteHandler(bool success);
	public delegate void FacebookHideUnityHandler(bool unityHidden);
}

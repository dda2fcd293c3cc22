/*
 * Facebook SDK callback signatures: a result callback typed to an IResult, a Unity shown or hidden
 * notice, and an init notice.
 */
namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void InitDelegate();
}

/*
 * Wraps static calls on an Android Java class, either with a typed return value or with arguments
 * and no return value.
 */
namespace Facebook.Unity.Mobile.Android
{
	internal interface IAndroidJavaClass
	{
		T CallStatic<T>(string methodName);
		void CallStatic(string methodName, params object[] args);
	}
}

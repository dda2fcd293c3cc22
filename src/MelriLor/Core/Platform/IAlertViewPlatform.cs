/*
 * A platform alert dialog. It is initialised with a message receiver name, shown with a title, a
 * message and three button labels, and can report whether it is visible and be hidden.
 */
namespace MelriLor.Core.Platform
{
	public interface IAlertViewPlatform
	{
		void Initialise (string messageReceiver);
		void Show (string title, string message, string button0, string button1, string button2, bool displayAlways);
		bool IsVisible ();
		void Hide ();
	}
}

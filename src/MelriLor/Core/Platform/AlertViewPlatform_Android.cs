/*
 * The alert dialog on Android. Off a device there is no dialog to draw: Show logs the alert and marks
 * it visible until Hide; the button answers would come back to the receiver object named at
 * Initialise.
 */
namespace MelriLor.Core.Platform
{
	public class AlertViewPlatform_Android : IAlertViewPlatform
	{
		private string m_messageReceiver;
		private bool m_visible;

		public void Initialise(string messageReceiver)
		{
			m_messageReceiver = messageReceiver;
		}

		public void Show(string title, string message, string button0, string button1, string button2, bool displayAlways)
		{
			UnityEngine.Debug.Log("[AlertView " + m_messageReceiver + "] " + title + ": " + message);
			m_visible = true;
		}

		public bool IsVisible()
		{
			return m_visible;
		}

		public void Hide()
		{
			m_visible = false;
		}
	}
}

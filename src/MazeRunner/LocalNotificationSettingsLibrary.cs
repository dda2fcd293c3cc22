using Sticky.Utils.Services;
using UnityEngine;


namespace MazeRunner
{
	/// <summary>
	/// Library of local notification settings.
	/// Contains settings for all possible local notification types
	/// </summary>
	public class LocalNotificationSettingsLibrary
		: ScriptableObject, IService
	{
        #region Inspector

        [SerializeField]
        private LocalNotificationSettings[] notificationSettings;
        #endregion


		#region PublicMethods

		/// <summary>
		/// Gets the settings for the given notification type
		/// </summary>
		/// <returns>The settings.</returns>
		public LocalNotificationSettings GetSettings(LocalNotificationType localNotificationType)
		{
			foreach(LocalNotificationSettings lns in notificationSettings)
			{
				if(lns.Type == localNotificationType)
				{
					return lns;
				}
			}

			return null;
		}

		#endregion

    }
}

/*
 * A serialized, read-only record that pairs a notification type with its localizable title and
 * message. The settings library returns the first record whose Type matches the requested type,
 * and the scheduler reads its title and message values.
 */
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner
{
    /// <summary>
    /// Settings for a type of notification.
    /// </summary>
    [System.Serializable]
    public class LocalNotificationSettings
    {
        [SerializeField] private LocalNotificationType type;
        [SerializeField] private SerializedString title;
        [SerializeField] private SerializedString message;



        #region Properties

        public LocalNotificationType Type
        {
            get { return type; }
        }

        public SerializedString Title
        {
            get { return title; }
        }

        public SerializedString Message
        {
            get { return message; }
        }

        #endregion
    }
}

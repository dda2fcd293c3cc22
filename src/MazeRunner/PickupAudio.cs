/*
 * Plays a configured AudioAsset at this object's position whenever the Pickup found on this object
 * or its children is picked up. It logs a warning instead if no asset is set.
 */
using UnityEngine;
using Pickups;
using Sticky.Utils;

namespace MazeRunner
{
    public class PickupAudio : MonoBehaviour
    {
        #region [serializable data]
        [TypeDropdown(typeof(Pickup), null)]
        [SerializeField]
        private SerializedType pickupEvent;

        [SerializeField]
        private AudioAsset audioAsset;
        #endregion

        #region [private data]
        private Pickup pickup;
        #endregion

        #region [Unity hooks]
        private void Start()
        {
            this.pickup = GetComponentInChildren<Pickup>();

            // Start needs a Pickup on this object or a child; the handler is attached once here.
            pickup.PickedUpEvent += OnPickedUpEvent;
        }
        #endregion

        #region [Event implementations]
        private void OnPickedUpEvent(Pickup obj)
        {
            if (audioAsset == null)
            {
                // obj may be null; the warning then shows an empty name.
                Debug.LogWarning(string.Format("No AudioAsset defined for Pickup {0}!", obj != null ? obj.name : string.Empty));
                return;
            }

            PlayAsset(audioAsset);
        }
        #endregion

        #region [protected methods]
        /// <summary>
        /// Virtual so subclasses can change how the asset is played.
        /// </summary>
        protected virtual void PlayAsset(AudioAsset audioAsset)
        {
            AudioPlayer.Blast(audioAsset, transform.position, 1f, 1f);
        }
        #endregion
    }
}

/*
 * Base class for collectible items. Contact with the "Player" layer, or a direct PickupItem call,
 * marks the item picked up once. It then raises PickedUpEvent for listeners such as PickupAudio
 * and calls the subclass's OnPickedup.
 */
using UnityEngine;
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using GalvaVik;
using System;

namespace Pickups
{
    public abstract class Pickup : MonoBehaviour
    {
        #region [private data]
        private Transform trans;
        #endregion

        #region [Properties]
        public Transform Trans
        {
            // This is required because accessing transform via MonoBehavior
            // causes an extra GetComponent call internally.
            get
            {
                if (trans == null)
                {
                    trans = transform;
                }

                return trans;
            }
        }

        /// <summary>
        /// Set only by PickupItem, and never cleared here.
        /// </summary>
        public bool Pickedup { get; private set; }
        #endregion

        #region [Event]
        /// <summary>
        /// Starts with a no-op handler, so invoking it needs no null check even when nothing is
        /// subscribed.
        /// </summary>
        public event Action<Pickup> PickedUpEvent = a => { };
        #endregion

        #region [Unity hooks]
        void OnTriggerEnter(Collider c)
        {
            if (c.gameObject.layer == LayerMask.NameToLayer ("Player"))
            {
                PickupItem();
            }
        }
        #endregion

        #region [Public methods]
        public void PickupItem()
        {
            if (Pickedup)
            {
                return;
            }

            // Set before the event and OnPickedup run, so a repeated call made from inside either
            // of them returns early.
            Pickedup = true;

            // Invoke sound play
            PickedUpEvent(this);

            // Internal method (implemented in child classes) to react to pickup
            OnPickedup();
        }
        #endregion

        #region [Abstract]
        protected abstract void OnPickedup();
        #endregion
    }
}

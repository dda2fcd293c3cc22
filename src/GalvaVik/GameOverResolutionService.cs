/*
 * Decides whether game over may go ahead. Objects that can still revive the party register
 * themselves here. RequestGameOver fires the given event only while none are registered, and the
 * set is emptied on both Start and Stop.
 */
using System;

using Sticky.Utils.Services;

using System.Collections.Generic;

namespace GalvaVik
{
    public class GameOverResolutionService : BasicRunnableService
    {
        /// <summary>
        /// A HashSet, so registering the same object twice counts once. Register returns false for
        /// a duplicate and Unregister returns false for an absent object.
        /// </summary>
        private readonly HashSet<object> revivers = new HashSet<object>();

        // overrides

        public override void Start()
        {
            base.Start();
            revivers.Clear();
        }

        public override void Stop()
        {
            base.Stop();
            revivers.Clear();
        }

        // interface

        public bool RegisterReviver(object o)
        {
            return revivers.Add(o);
        }

        public bool UnregisterReviver(object o)
        {
            return revivers.Remove(o);
        }

        public bool RequestGameOver(Sticky.Utils.IEventDispatcher communicationChannel,
                                    Sticky.Utils.SerializedType      eventOnCountDownComplete)
        {
            if (revivers.Count == 0)
            {
                // The event instance is built by reflection from the type name with no constructor
                // arguments, then dispatched under that type. With any reviver present, nothing is
                // sent and false is returned.
                communicationChannel.Invoke((Type)eventOnCountDownComplete, Sticky.Utils.Reflect.Instantiate(eventOnCountDownComplete.ToString(), new object[] {}));
                return true;
            }

            return false;
        }
    }
}

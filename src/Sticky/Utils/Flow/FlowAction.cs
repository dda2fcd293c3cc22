/*
 * Base class for flow actions. Activate, Deactivate and Destroy forward to overridable hooks that
 * default to doing nothing, and subclasses call ActionCompleted to raise OnCompleted.
 */
using System;

namespace Sticky.Utils.Flow
{
    public abstract class FlowAction
    {
        /// <summary>
        /// Starting with an empty delegate lets ActionCompleted invoke the event even when nothing
        /// has subscribed.
        /// </summary>
        public event Action OnCompleted = delegate { };

        protected FlowAction() { }

        public void Destroy()
        {
            OnDestroy();
        }

        public void Activate()
        {
            OnActivate();
        }

        public void Deactivate()
        {
            OnDeactivate();
        }

        protected void ActionCompleted()
        {
            OnCompleted.Invoke();
        }

        protected virtual void OnDestroy() { }
        protected virtual void OnActivate() { } 
        protected virtual void OnDeactivate() { } 
    }
}

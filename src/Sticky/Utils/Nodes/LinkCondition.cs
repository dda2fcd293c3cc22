/*
 * Abstract condition on a link whose Value is the subclass's IsValid result, inverted when the
 * serialized negate flag is set. Its virtual hooks default to doing nothing, and Link calls
 * OnLinkUsed, NodeBecameActive and NodeBecameInactive.
 */
using UnityEngine;

namespace Sticky.Utils.Nodes
{
    public abstract class LinkCondition : Instantiable
    {
        [SerializeField, HideInInspector]
        private Link link;
        [SerializeField, HideInInspector]
        private bool negate;

        public bool Value
        {
            get
            {
                var result = IsValid;
                return negate ? !result : result;
            }
        }

        protected abstract bool IsValid { get; }

        public virtual void OnLinkUsed() { }
        public virtual void Update() { }
        public virtual void Start() { }
        public virtual void NodeBecameActive() { }
        public virtual void NodeBecameInactive() { }

        public virtual string DisplayName()
        {
            // This strips the namespace, so "Sticky.Utils.Flow.EventTriggeredCondition" becomes
            // "EventTriggeredCondition". A name with no dot gives LastIndexOf -1, and the whole
            // name is kept.
            string name = GetType().ToString();
            return name.Substring(name.LastIndexOf('.') + 1);
        }
    }
}

/*
 * A serialized connection from one slot to another that carries a list of conditions. It counts as
 * valid only when every condition's Value is true. Activating a valid link tells each condition it
 * was used, then activates the destination slot's owner. The link also forwards node activation
 * changes to its conditions and builds its display name from them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
    public sealed class Link : Instantiable, IEnumerable<LinkCondition>
    {
        public const string DEFAULT_NAME = "unnamed link";

        [SerializeField]
        private Slot fromSlot;
        [SerializeField]
        private Slot toSlot;
        [SerializeField]
        private List<LinkCondition> conditions = new List<LinkCondition>();

        private Link() { }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public SlotProvider Source { get { return fromSlot.owner; } }
        public SlotProvider Destination { get { return toSlot.owner; } }
        public Slot SourceSlot { get { return fromSlot; } }
        public Slot DestinationSlot { get { return toSlot; } }

        public IEnumerator<LinkCondition> GetEnumerator()
        {
            return conditions.GetEnumerator();
        }

        /// <summary>
        /// An empty condition list counts as valid, so a link with no conditions always passes.
        /// </summary>
        public bool IsValid()
        {
            for (var count = 0; count < conditions.Count; ++count)
            {
                var condition = conditions[count];
                if (!condition.Value)
                    return false;
            }

            return true;
        }

        public void Activate()
        {
            // Validity is rechecked here even though Slot.Activate checks it too, so callers that
            // activate a link directly cannot bypass its conditions.
            if (!IsValid())
                return;

            // Conditions hear about the use before the destination activates. For example,
            // EventTriggeredCondition clears its flag before the next node runs.
            foreach (var item in conditions)
                item.OnLinkUsed();

            toSlot.owner.Activate();
        }

        public void NodeBecameActive()
        {
            foreach (var item in conditions)
                item.NodeBecameActive();
        }

        public void NodeBecameInactive()
        {
            foreach (var item in conditions)
                item.NodeBecameInactive();
        }

        /// <summary>
        /// Condition names are joined with " &amp; ": conditions A and B give "A &amp; B", and no
        /// conditions give an empty string.
        /// </summary>
        public string DisplayName()
        {
            var result = string.Empty;

            bool firstTime = true;
            foreach (var item in conditions)
            {
                if(!firstTime)
                    result += " & ";

                firstTime = false;

                result += item.DisplayName();
            }

            return result;
        }
    }
}

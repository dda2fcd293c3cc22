/*
 * A named IN or OUT endpoint owned by a slot provider that holds a list of links. It can activate
 * all its valid links or return the first valid one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes
{
    public sealed class Slot : Instantiable, IEnumerable<Link>
    {
        [SerializeField]
        private SlotProvider _owner;
        [SerializeField]
        private Type _type;
        [SerializeField]
        private string _slotName;
        [SerializeField]
        private List<Link> links = new List<Link>();

        private Slot() { }
        public SlotProvider owner { get { return _owner; } }
        public Type type { get { return _type; } }
        public string slotName { get { return _slotName; } }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Link> GetEnumerator()
        {
            return links.GetEnumerator();
        }

        /// <summary>
        /// Every valid link is activated in list order, so several destinations may activate in one
        /// call. Link.Activate checks validity again itself.
        /// </summary>
        public void Activate()
        {
            foreach (var link in links)
                if (link.IsValid())
                    link.Activate();
        }

        /// <summary>
        /// Returns the earliest valid link in list order, or null when the list is empty or no link
        /// is valid.
        /// </summary>
        public Link GetFirstValidLink()
        {
            for (int count = 0; count < links.Count; ++count)
                if (links[count].IsValid())
                    return links[count];

            return null;
        }

        public enum Type
        {
            IN, OUT
        }
    }
}

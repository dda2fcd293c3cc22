/*
 * Defines a graph node that keeps an active flag, owns an optional nested canvas and passes
 * control onward through its output slots. Activating it sets the flag, activates the nested
 * canvas and runs OnActivate, which by default tells every outgoing link the node became active.
 * Deactivating it clears the flag, deactivates the nested canvas and runs OnDeactivate in the same
 * order. ActivateFirstValidLink asks each output slot in turn for a valid link, fires the first
 * one found and can take the node out of play around that step. Conditions on outgoing links are
 * gathered once into a list that UpdateConditions walks on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Nodes{
	public abstract class Node : SlotProvider {
		public interface ISlotDefinition {
			List<ISlotEntry> entries {
				get;
			}
		}
		
		public interface ISlotEntry {
			string name {
				get;
			}
			Slot.Type type {
				get;
			}
		}
		
		/// <summary>
		/// The params constructor copies the array into a new list, while the list constructor
		/// keeps the caller's list itself.
		/// </summary>
		protected class SlotDefinition : ISlotDefinition {
			public SlotDefinition(params ISlotEntry[] entries) {
				this.entries = new List<ISlotEntry>(entries);
			}
			
			public SlotDefinition(List<ISlotEntry> entries) {
				this.entries = entries;
			}
			
			public List<ISlotEntry> entries {
				get;
				private set;
			}
		}
		
		protected struct SlotEntry : ISlotEntry {
			private readonly string _name;
			private readonly Slot.Type _type;
			
			public SlotEntry(string name, Slot.Type type) {
				this._name = name;
				this._type = type;
			}
			
			public string name {
				get { return this._name; }
			}
			
			public Slot.Type type {
				get { return this._type; }
			}
		}

		[HideInInspector]
		[SerializeField]
		protected NodeCanvas internalCanvas;
		[SerializeField]
		[HideInInspector]
		protected NodeCanvas containingCanvas;
	
		public bool active {
			get;
			private set;
		}
		
		public NodeCanvas InternalCanvas {
			get { return this.internalCanvas; }
		}
		
		#region Conditions
		
		/// <summary>
		/// Cached flat list of every condition on every link of every output slot. An empty list
		/// counts as not yet built, so a node with no conditions walks its slots again on every
		/// call.
		/// </summary>
		private List<LinkCondition> conditionEnumerator = new List<LinkCondition>();
		
		private IEnumerable<LinkCondition> EnumerateConditionsImpl() {
			foreach (Slot s in outputSlots) {
				foreach (Link l in s) {
					foreach (LinkCondition lc in l) {
						yield return lc;	
					}
				}
			}
		}
		
		public IEnumerable<LinkCondition> EnumerateConditions() {
			if (conditionEnumerator.Count <= 0) {
				conditionEnumerator = new List<LinkCondition>(EnumerateConditionsImpl());
			}
			return this.conditionEnumerator;
		}
		
		public void UpdateConditions() {
			if (conditionEnumerator.Count <= 0) {
				conditionEnumerator = new List<LinkCondition>(EnumerateConditionsImpl());
			}
			
			for (var i = 0; i < conditionEnumerator.Count; i++) {
				conditionEnumerator[i].Update();	
			}
		}
		
		#endregion
	
		#region Node Functions
		/// <summary>
		/// Sealed so the activation order stays fixed: the flag is set first, then the nested
		/// canvas is activated, then the OnActivate hook runs.
		/// </summary>
		public sealed override void Activate () {
			active = true;
			
			if (this.internalCanvas != null) {
				this.internalCanvas.Activate();
			}
			
			OnActivate();
		}
		
		/// <summary>
		/// Every destination gets the same answer; true makes the node leave once it hands control
		/// on.
		/// </summary>
		public bool ActivateFirstValidLink(bool disableSelf = true) {
			return ActivateFirstValidLink(p => disableSelf); 	
		}
		
		public bool ActivateFirstValidLink(Func<SlotProvider, bool> disableEvaluator) {
			if (!active) 
				return false;
			
			Link link = GetFirstValidLink();
			if (link != null) {
				// WillDeactivate runs before the link fires and Deactivate(false) runs after it,
				// so the hook sees the node still active and is not sent a second time.
				bool disables = disableEvaluator(link.Destination);
				if (disables) {
					WillDeactivate();
				}
				link.Activate();
				if (disables) {
					Deactivate(false);
				}
			}
			return link != null;
		}
		
		public Link GetFirstValidLink() {
			if (active) {
				// Slots are tried in list order, so the earliest output slot with a valid link
				// wins; an inactive node always returns null.
				for (int i = 0; i < outputSlots.Count; i++) {
					Slot s = outputSlots[i];
					Link l = s.GetFirstValidLink();
					if (l != null) {
						return l;
					}
				}
			}
			
			return null;
		}
		
		public void WillDeactivate() {
			if (active) {
				OnWillDeactivate();
			}
		}
		
		public void Deactivate(bool sendWillDeactivate = true) {
			if (active) {		
				
				if (sendWillDeactivate) {
					WillDeactivate();
				}
				
				active = false;
				
				if (this.internalCanvas != null) {
					this.internalCanvas.Deactivate();
				}
				
				OnDeactivate();		
			}
		}
		
		protected virtual void OnActivate() {
			// by default, when activating a node, make all of its conditions active too.
			foreach (Slot s in outputSlots) {
				foreach (Link l in s) {
					l.NodeBecameActive();
				}
			}
		}
	
		protected virtual void OnDeactivate() {
			// by default, when deactivating a node, make all of its conditions deactive too.
			foreach (Slot s in outputSlots) {
				foreach (Link l in s) {
					l.NodeBecameInactive();
				}
			}
		}
		
		protected virtual void OnWillDeactivate() {
			
		}
	
		public void PerformStart() {
			// the start function is called when the graph starts.
			foreach (Slot s in outputSlots) {
				foreach (Link l in s) {
					foreach (LinkCondition lc in l) {
						lc.Start();
					}
				}
			}
			
			Start();
		}
	
		public virtual void Update() {
			// default no update
		}
		
		protected virtual void Start() {
			// defaults to no start
		}
		#endregion
		
		#region Utility
		public virtual string DisplayName() {
			string n = GetType().ToString();
			// For a type named A.B.Gate this returns Gate; with no dot, LastIndexOf gives -1 and
			// the whole name is kept.
			return n.Substring(n.LastIndexOf('.') + 1);
		}
		#endregion
		
		#region Unity Overrides
		protected virtual void OnDestroy() {
			conditionEnumerator.Clear();
		}
		#endregion
	}
}

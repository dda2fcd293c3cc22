/*
 * Base for nodes and canvases that keeps separate serialized lists of input and output slots and
 * enumerates the inputs first, then the outputs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sticky.Utils.Nodes{
	
	public abstract class SlotProvider : Instantiable, IEnumerable<Slot>{

		[SerializeField]
		[HideInInspector]
		protected List<Slot> inputSlots = new List<Slot>();
		[HideInInspector]
		[SerializeField]
		protected List<Slot> outputSlots = new List<Slot>();
		

		protected SlotProvider() {
			
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
				
		public IEnumerator<Slot> GetEnumerator () {			
			foreach (Slot s in inputSlots) {
				yield return s;	
			}
			
			foreach (Slot s in outputSlots) {
				yield return s;	
			}
		}
		
		public abstract void Activate();
		
		public void RemoveSlot(Slot s) {
			// Removing from both lists means the caller need not know which side holds the slot; a
			// slot that is not present is ignored.
			inputSlots.Remove(s);
			outputSlots.Remove(s);
		}
		
		public void AddSlot(Slot s) {
			// Slots are filed by their own type, and a slot whose type is neither IN nor OUT is
			// not stored.
			if (s.type == Slot.Type.IN) {
				inputSlots.Add(s);	
			} else if (s.type == Slot.Type.OUT) {
				outputSlots.Add(s);	
			}
		}
	}
}

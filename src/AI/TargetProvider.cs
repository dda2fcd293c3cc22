/*
 * Target sources for AI: a target is a nullable world position, and null means there is no target.
 * The entity-based provider reads the target entity's current position on every access and refuses
 * direct sets. The multi-target provider exposes a list that subclasses fill.
 */
using UnityEngine;
using Sticky.Utils.Entities;
using Sticky.Utils;

using System.Collections;
using System.Collections.Generic;

namespace AI{
	public class TargetReachedEvent
	{
	}


	public abstract class MoveTargetProvider : MonoBehaviour
	{
	}

	public abstract class TargetProvider : MonoBehaviour
	{
		private Vector3? target = null;

		public virtual Vector3? Target
		{
			get { return this.target; }
			protected set { this.target = value; }
		}
	}

	public abstract class EntityTargetProvider : TargetProvider	
	{
		private Entity _targetEntity = null;
		public virtual Entity TargetEntity
		{
			get { return _targetEntity; }
			set { _targetEntity = value; }
		}
		
		public override Vector3? Target
		{
			get { return TargetEntity != null ? TargetEntity.transform.position : (Vector3?) null; }
			// Logs an error instead of storing the value, so Target only changes through
			// TargetEntity.
			protected set { Debug.LogError("[EntityTargetProvider] Target should be set via Entity."); }
		}
	}
	
	public abstract class MultiTargetProvider : MonoBehaviour
	{
		protected List<Entity> allTargets = new List<Entity>();
		public IEnumerable<Entity> targets { get { return allTargets; } }		
	}

}

/*
 * Base for per-frame AI actions on a GameObject: an action stays acting only while something calls
 * Act every frame. The first call sets acting, starts the end-of-frame check and calls
 * StartActing. A frame with no call, or a ForceStop, clears acting and calls StopActing. The
 * generic variants cache Act's arguments so their start and stop hooks receive them.
 */
using UnityEngine;
using Sticky.Utils.Entities;

using System;
using System.Collections;
using Sticky.Utils;


namespace AI
{
	public abstract class ActionBase : MonoBehaviour
	{
		private Entity _entity = null;
		protected Entity entity
		{
			get
			{
				// Looked up through the parent chain on first use and then cached; if no Entity is
				// found, the lookup repeats on the next read.
				if (_entity == null)
				{
					_entity = this.transform.GetComponentInParent<Entity>();
				}
				return _entity;
			}
		}

		public bool acting { get; private set; }
	
		protected IEventDispatcher dispatcher = null;
		protected virtual void SetEventDispatcher(IEventDispatcher dispatcher)
		{
			this.dispatcher = dispatcher;
		}

		private bool actWasCalledThisFrame = false;
		private bool forceStop = false;

		protected void SetupAct()
		{
			actWasCalledThisFrame = true;
			if (!acting)
			{
				acting = true;
				// Started by name, and it runs at once up to its first yield, so the first check
				// happens at the end of this same frame.
				StartCoroutine("CheckForStop");
				StartActing();
			}
		}

		private IEnumerator CheckForStop()
		{
			// If we are acting then check for when to stop.
			while(acting)
			{
				yield return new WaitForEndOfFrame();
				// Example: Act is called in frames 1 and 2 but not in frame 3. The action stays
				// acting through frame 2. At the end of frame 3 the flag is still false, so acting
				// clears, StopActing runs and the loop exits.
				if (forceStop || (acting && !actWasCalledThisFrame))
				{
					forceStop = false;
					acting = false;

					StopActing();
				}
				// Setup for next frame.
				actWasCalledThisFrame = false;
			}
		}

		protected void ForceStop()
		{
			forceStop = true;
		}

		protected abstract void StartActing();
		protected abstract void StopActing();
	}

	public abstract class Action<T> : ActionBase
	{
		private T cachedParam1;

		protected abstract void DoAct(T parameter);

		protected Action()
		{

		}
		protected sealed override void StartActing()
		{
			StartActing(cachedParam1);
		}
		protected sealed override void StopActing()
		{
			StopActing(cachedParam1);
		}
		protected virtual void StartActing(T parameter)
		{

		}
		protected virtual void StopActing(T parameter)
		{

		}			

		public void Act(T parameter)
		{
			// Cached before SetupAct, so a StartActing started by this call, and any later
			// StopActing, both receive the latest argument.
			this.cachedParam1 = parameter;
			SetupAct();
			DoAct(parameter);
		}
	}

	public abstract class Action<T, U> : ActionBase
	{
		private T cachedParam1;
		private U cachedParam2;

		protected abstract void DoAct(T parameter, U parameter2);

		protected Action()
		{

		}
		protected sealed override void StartActing()
		{
			StartActing(cachedParam1, cachedParam2);
		}
		protected sealed override void StopActing()
		{
			StopActing(cachedParam1, cachedParam2);
		}
		protected virtual void StartActing(T parameter, U parameter2)
		{

		}
		protected virtual void StopActing(T parameter, U parameter2)
		{

		}			

		public void Act(T parameter, U parameter2)
		{
			this.cachedParam1 = parameter;
			this.cachedParam2 = parameter2;
			SetupAct();
			DoAct(parameter, parameter2);
		}
	}
}

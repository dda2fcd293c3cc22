/*
 * Parameterless action: Act marks it as acting for the current frame through SetupAct, then runs
 * the overridable DoAct.
 */
using System;

using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Entities;

namespace AI
{
	public abstract class Action : ActionBase
	{
		protected Action()
		{
		}
		
		
		protected override void StartActing()
		{
		}
		protected override void StopActing()
		{
			
		}
		
		public void Act()
		{
			SetupAct();
			DoAct();
		}
		
		protected virtual void DoAct()
		{
			
		}
	}
}

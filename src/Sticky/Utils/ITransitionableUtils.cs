/*
 * Runs transitions: ExecuteIntro and ExecuteOutro start a transitionable's routine on the coroutine
 * service and return its handle, which ends when the routine finishes (a flow state's routine also
 * gets the neighbouring state). TransitionBundleRoutine lets one handle stand for many: it allows
 * the switch once all of them do and finishes once all of them have ended.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Flow;

namespace Sticky.Utils
{
	public static class ITransitionableUtils
	{
		public static ITransitionHandle ExecuteIntro(this ITransitionable transitionable, CoroutineService coroutineService)
		{
			var handle = new TransitionHandle(transitionable.Name);
			return Run(coroutineService, handle, transitionable.GetIntroRoutine(handle));
		}

		public static ITransitionHandle ExecuteOutro(this ITransitionable transitionable, CoroutineService coroutineService)
		{
			var handle = new TransitionHandle(transitionable.Name);
			return Run(coroutineService, handle, transitionable.GetOutroRoutine(handle));
		}

		public static ITransitionHandle ExecuteIntro(this FlowState state, CoroutineService coroutineService, FlowState previousState)
		{
			var handle = new TransitionHandle(state.Name);
			return Run(coroutineService, handle, state.GetIntroRoutine(handle, previousState));
		}

		public static ITransitionHandle ExecuteOutro(this FlowState state, CoroutineService coroutineService, FlowState nextState)
		{
			var handle = new TransitionHandle(state.Name);
			return Run(coroutineService, handle, state.GetOutroRoutine(handle, nextState));
		}

		public static IEnumerator TransitionBundleRoutine(ITransitionHandle handle, List<ITransitionHandle> handles)
		{
			while (!handles.TrueForAll(h => h.IsSwitchAllowed))
				yield return null;
			handle.AllowSwitch();

			while (!handles.TrueForAll(h => h.IsEnded))
				yield return null;
		}

		private static ITransitionHandle Run(CoroutineService coroutineService, TransitionHandle handle, IEnumerator routine)
		{
			coroutineService.StartCoroutine(EndAfter(routine, handle));
			return handle;
		}

		private static IEnumerator EndAfter(IEnumerator routine, TransitionHandle handle)
		{
			yield return routine;
			handle.End();
		}
	}
}

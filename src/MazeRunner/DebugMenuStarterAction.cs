/*
 * Flow action that opens the debug menu layer after a hold gesture: three or more touches, or the
 * D key, held for 1.5 seconds while the action is interactive. OnActivate starts CheckInputRoutine
 * on the coroutine service with this as context, and OnDeactivate stops it. Each frame, the
 * routine resets the timer whenever the gesture or interactivity is lost. When the timer expires,
 * it pushes the preloaded DebugMenuLayer canvas onto the FlowLayerStack passed to
 * RegisterFlowLayerStack. It also publishes the timer's progress for OnGUI's centred bar.
 */
using Sticky;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using Sticky.Utils.Timers;
using UnityEngine;


namespace MazeRunner
{
	public class DebugMenuStarterAction : FlowAction, IInteractive, ILayerStackInteractor
	{
		private const string DEBUGMENU_LAYER_PATH = "DebugMenuLayer";
		private const int NUM_TOUCHES_FOR_TRIGGER = 3;
		private const float TIME_FOR_TRIGGER = 1.5f;
		private readonly KeyCode KEY_FOR_TRIGGER = KeyCode.D;

		/// <summary>
		/// Starts as a zero-length timer; CheckInputRoutine replaces it before its first check.
		/// </summary>
		private Timer activateTimer = new Timer(0.0f);
		private readonly CoroutineService coroutineService;
		private readonly UnityCallbackService callbackService;
		private readonly ResourceHandle<FlowCanvas> debugMenuLayerResource;
		private FlowLayerStack flowStack;

		private float progress;

		public DebugMenuStarterAction()
		{
			coroutineService = ServiceLocator.Instance.Get<CoroutineService>();
			callbackService = ServiceLocator.Instance.Get<UnityCallbackService>();

			debugMenuLayerResource = ResourceHandle.Load<FlowCanvas>(DEBUGMENU_LAYER_PATH);
		}

		public bool IsInteractive { get; private set; }

		protected void OnGUI()
		{
			if (IsInteractive)
			{
				// Draw a loading bar in the middle of the screen.
				if (progress > 0.1f)
				{
					// The bar appears only past 10% progress, about 0.15 s into the hold, so brief
					// touches don't flash it.
					Rect barRect = new Rect(0f, 0f, 150f, 25f).SetCenter(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));

					GUI.color = Color.black;
					GUI.DrawTexture(barRect, Imaging.blankTexture);

					GUI.color = Color.white;
					// The white fill is 150 × progress pixels wide, for example 75 px half-way
					// through.
					GUI.DrawTexture(new Rect(barRect.x, barRect.y, barRect.width * progress, barRect.height), Imaging.blankTexture);
				}
			}
		}

		public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
		{
			flowStack = flowLayerStack;
		}

		public void EnableInteraction()
		{
			IsInteractive = true;
		}

		public void DisableInteraction()
		{
			IsInteractive = false;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			coroutineService.StartCoroutine(CheckInputRoutine(), this);
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			coroutineService.StopContext(this);
		}

		private System.Collections.IEnumerator CheckInputRoutine()
		{
			ResetTimer();

			while (true)
			{
				// Correct touches?
				if ((Input.touchCount < NUM_TOUCHES_FOR_TRIGGER && !Input.GetKey(KEY_FOR_TRIGGER)) || !IsInteractive)
				{
					ResetTimer();
				}

				// Enough for trigger?
				if (IsInteractive && activateTimer.expired)
				{
					// Resetting before the push keeps an expired timer from triggering again on
					// the next frame while the gesture is still held.
					ResetTimer();

					StartLayer(debugMenuLayerResource);
				}

				progress = activateTimer.progress;

				yield return null;
			}
		}

		private void ResetTimer()
		{
			activateTimer = new Timer(TIME_FOR_TRIGGER, true);
		}

		private void StartLayer(ResourceHandle<FlowCanvas> popupPrefabHandle)
		{
			flowStack.PushLayer(popupPrefabHandle.Value);
		}
	}
}

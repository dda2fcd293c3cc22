/*
 * Lets the player either rate the app or opt out of future prompts, and reports either choice as a
 * flow event. Start wires the two buttons. Each handler then raises eventOnClick through the
 * channel stored by RegisterCommunicationChannel. If no channel has been registered before a
 * click, only a warning is logged.
 */
using System;
using UnityEngine;
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Flow;

namespace GalvaVik
{
	public class RateThisApp : MonoBehaviour, ICommunicant
	{
		[SerializeField] UIElement rateButton;
		[SerializeField] StickyButton neverAgainButton;
	
		[TypeDropdown(typeof(FlowEvent))]
		[SerializeField] protected SerializedType eventOnClick;
		
		private IEventDispatcher communicationChannel;

		private void OnRate()
		{
			RateThisAppPlugin.RateThisAppImmediately("YOUR_APP_STORE_ID");
			InvokeEvent(eventOnClick);	
		}

		private void OnNever()
		{
			// Records the opt-out by setting WasRated; no rating page is opened.
			RateThisAppPlugin.WasRated = true;
			InvokeEvent(eventOnClick);
		}

		private void Start()
		{
			if (rateButton != null)
			{
				rateButton.Get<StickyButton>().Subscribe(OnRate);
				neverAgainButton.Subscribe(OnNever);
			}
		}
		
		// ICommunicant interface
		
		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		protected void InvokeEvent(SerializedType evt)
		{
			if (communicationChannel == null)
			{
				Debug.LogWarning("Warning: No Communication Channel for Rate This App.");
				return;
			}

			// Builds the event object from the serialized type's string form.
			communicationChannel.Invoke(evt, Reflect.Instantiate(evt.ToString()));
		}
	}
}

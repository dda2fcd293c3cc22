/*
 * Reports NUFState milestones as "funnel.nuf" analytics events, each at most once per device. Four
 * sources feed SendNUF: a reached checkpoint, a game stop with result NONE, and UI message keys
 * and flow-state display names looked up in two caller-supplied maps. The constructor itself also
 * sends the first enum value right away. SendNUF files the state name in PlayerPrefs before
 * sending, so repeats from any source are dropped.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Services;
using UnityEngine;
using System.Collections.Generic;

namespace GalvaVik
{
	public class TutorialAnalyticsService : BasicRunnableService
	{
		private readonly IAnalyticsService analytics;
		private readonly MazeRunner.CheckpointService checkpointService;
		private readonly MazeRunner.GameService gameService;
		private readonly MazeRunner.StageService stageService;
		
		private readonly Dictionary<string, NUFState> tutorialMessageToNUF;
		private readonly Dictionary<string, NUFState> stateNameToNUF;

		/// <summary>
		/// All subscriptions are made here and none is removed, so the handlers stay attached as
		/// long as the event sources exist.
		/// </summary>
		public TutorialAnalyticsService(IAnalyticsService analytics, GlobalEvents globalEvents, Dictionary<string, NUFState> tutorialMessageToNUF, Dictionary<string, NUFState> stateNameToNUF, MazeRunner.CheckpointService checkpointService, MazeRunner.GameService gameService)
		{
			this.analytics = analytics;
			this.tutorialMessageToNUF = tutorialMessageToNUF;
			this.stateNameToNUF = stateNameToNUF;
			
			// Every checkpoint reached calls SendNUF, but only the first ever reaches analytics
			// because of the PlayerPrefs mark.
			checkpointService.CheckpointReached += delegate { SendNUF(NUFState.TUTORIAL_CHECKPOINT); };
			// A null result never equals NONE, so only a stop whose result is exactly NONE sends
			// the camp milestone.
			gameService.GameStopped += delegate(MazeRunner.RunnerEndEvent.Result? arg1) { if(arg1 != null && arg1 == MazeRunner.RunnerEndEvent.Result.NONE) { SendNUF(NUFState.TUTORIAL_REACHED_CAMP); }};
			
			globalEvents.Subscribe<MazeRunner.ShowUIMessageEvent>(OnUIMessage, false);
			globalEvents.Subscribe<Sticky.Utils.Flow.FlowStateBecameActiveEvent>(OnStateActive, false);
			
			// Enum.GetValues orders values by their underlying number, so index 0 is the
			// lowest-numbered state; like every state it is sent only once per device.
			var stateNames = (NUFState[])Enum.GetValues(typeof(NUFState));
			
			SendNUF(stateNames[0]);
		}
		
		private void OnStateActive(Sticky.Utils.Flow.FlowStateBecameActiveEvent evt)
		{
			// Matching uses the state's display name exactly as written in the map keys; unmapped
			// states are ignored.
			if(stateNameToNUF.ContainsKey(evt.State.DisplayName()))
			{
				SendNUF(stateNameToNUF[evt.State.DisplayName()]);
			}
		}
		
		private bool WasFiled(string id)
		{
			return PlayerPrefs.HasKey("NUF_" + id);
		}
		
		private void File(string id)
		{
			PlayerPrefs.SetInt("NUF_" + id, 1);
		}
		
		public void SendNUF(NUFState state)
		{
			// The PlayerPrefs key uses the enum member's name ("NUF_" + name) while the event
			// carries its integer value, so a renamed member is treated as never sent.
			string stateStr = state.ToString();
			if(!WasFiled(stateStr))
			{
				File(stateStr);
				
				var paramsDict = new Dictionary<string, IConvertible>() { {"progression", (int)state} };
				Debug.Log("<color=blue>NUF></color> <color=green>" + ((int)state) + " " + state + "</color> ");
				analytics.SendEvent("funnel.nuf", paramsDict);
			}
		}
		
		private void OnUIMessage(MazeRunner.ShowUIMessageEvent evt)
		{
			if(tutorialMessageToNUF.ContainsKey(evt.key))
			{
				SendNUF(tutorialMessageToNUF[evt.key]);
			}
		}
	}
}

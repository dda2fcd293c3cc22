/*
 * Debug GUI panel that loads the HazardPool resource once, sorts its hazard handles by name, and
 * draws one row per hazard with a Play button. Play sets the stage selector's OverrideLevel to an
 * endless level built from just that one hazard, then dispatches FlowEventDebugPlayTest.
 */
using MazeEngine;
using Sticky;
using Sticky.Utils;
using Sticky.Utils.Services;
using System;
using System.Collections.Generic;
using SLinq;
using UnityEngine;
using Sticky.FP;

namespace MazeRunner
{
	/// <summary>
	/// Allows designers to straight up play levels with a given
	/// hazard in the game and skip all the difficulty curve blah.
	/// </summary>
	public class DebugMenuHazardTestingGUIAction : DebugMenuBaseGUIAction
	{
		private const string HAZARDPOOL_PATH = "HazardPool_All";
		private StageSelectorService levelSelector;

		private IEnumerable<HazardHandle> hazardHandles;

		public DebugMenuHazardTestingGUIAction()
		{
			levelSelector = ServiceLocator.Instance.Get<StageSelectorService>();

			// Construction throws if the resource is missing, so this panel can't exist without
			// the pool.
			var hazardPool = ResourceHandle.Load<HazardPool>(HAZARDPOOL_PATH).Value;

			if (hazardPool == null)
			{
				throw new Exception("[DebugMenuHazardTestingGUIAction] No hazard pool found at: " + HAZARDPOOL_PATH);
			}

			// ToArray snapshots the sorted handles, so each frame's DrawContent walks the same
			// fixed order.
			hazardHandles = hazardPool.hazardHandles.Sort((a, b) => a.HazardName.CompareTo(b.HazardName)).ToArray();
		}

		protected override void DrawContent()
		{
			foreach (var hazardHandle in hazardHandles)
			{
				GUILayout.BeginHorizontal(GUI.skin.box);

				TextAnchor temp = labelStyle.alignment;
				labelStyle.alignment = TextAnchor.MiddleLeft;
				GUILayout.Label(hazardHandle.HazardName, labelStyle, GUILayout.ExpandWidth(true));
				labelStyle.alignment = temp;

				// The button is half the base width so the name label can take the rest of the
				// row.
				if (GUILayout.Button("Play", buttonStyle, GUILayout.Width(buttonWidth * 0.5f), GUILayout.Height(buttonHeight)))
				{
					levelSelector.OverrideLevel = EndlessLevel.Create(new HazardHandle[] { hazardHandle });
					eventDispatcher.Invoke(new FlowEventDebugPlayTest());
				}

				GUILayout.EndHorizontal();
			}
		}
	}
}

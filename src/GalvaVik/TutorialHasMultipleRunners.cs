/*
 * A tutorial condition met when the party holds more than one runner, counted once at Initalize.
 */
using System;
using MazeRunner;
using SLinq;
using Sticky.Utils.Services;
using UnityEngine;

namespace GalvaVik
{
	public class TutorialHasMultipleRunners : ITutorialCondition
	{
		private PartyService partyService;

		private int runnerCount;

		public bool IsValid
		{
			get
			{
				return this.runnerCount > 1;
			}
		}

		public void Initalize(Component component)
		{
			this.partyService = ServiceLocator.Instance.Get<PartyService>();
			this.runnerCount = this.partyService.Unselected().Count<Character>();
			// The added one counts a runner beyond those returned by Unselected, so the condition
			// is valid exactly when Unselected returns at least one character.
			this.runnerCount++;
		}

		public void Consume()
		{
		}
	}
}

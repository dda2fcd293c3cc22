/*
 * Sets the value to the latest difficulty level reached, and resets it to zero whenever the
 * party's selected character changes. The objective completes once Progress reaches 1.
 * StopTracking removes both handlers from the services resolved through ServiceLocator.
 */
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;
using Store;

namespace Objectives
{
	/// <summary>
	/// Tracks runs at/above the given difficulty made without switching characters
	/// </summary>
    public class ReachDifficultyWithoutSwitchingObjective : Objective
	{
		protected override void TrackObjective ()
		{
			var party = ServiceLocator.Instance.Get<PartyService>();
			party.SelectedChangedEvent += OnCharacterChanged;
			
			var difficulty = ServiceLocator.Instance.Get<DifficultyService>();
			difficulty.DifficultyIncrementedEvent += OnDifficultyIncremented;
		}

		protected override void StopTracking ()
		{
			var difficulty = ServiceLocator.Instance.Get<DifficultyService>();
			difficulty.DifficultyIncrementedEvent -= OnDifficultyIncremented;

			var party = ServiceLocator.Instance.Get<PartyService>();
			party.SelectedChangedEvent -= OnCharacterChanged;
		}

		private void OnCharacterChanged()
		{
			// A switch drops the value to 0. The next difficulty increment then sets it straight
			// back to that level.
			CurrentValue = 0;
		}
		
		private void OnDifficultyIncremented(DifficultyLevel newDifficulty)
		{
			// The level replaces the value instead of adding to it.
			CurrentValue = newDifficulty.Level;
			if (Progress >= 1)
			{
				Completed = true;
			}
		}
	}
}

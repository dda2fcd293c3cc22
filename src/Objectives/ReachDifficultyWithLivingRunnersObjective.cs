using MazeRunner;
using SLinq;
using Sticky.Utils.Services;

namespace Objectives
{
	/// <summary>
	/// Tracks runs at/above the given difficulty made while at least one runner other than the main runner lives
	/// </summary>
    public class ReachDifficultyWithLivingRunnersObjective : Objective
	{
		private PartyService party;
		
		protected override void TrackObjective ()
		{
			party = ServiceLocator.Instance.Get<PartyService>();
			
			var difficulty = ServiceLocator.Instance.Get<DifficultyService>();
			difficulty.DifficultyIncrementedEvent += OnDifficultyIncremented;
		}

		protected override void StopTracking ()
		{
			var difficulty = ServiceLocator.Instance.Get<DifficultyService>();
			difficulty.DifficultyIncrementedEvent -= OnDifficultyIncremented;
		}
		
		private void OnDifficultyIncremented(DifficultyLevel newDifficulty)
		{
			if (party.LivingCharacters().Count() > 1)
			{
				CurrentValue = newDifficulty.Level;
				if (Progress >= 1)
				{
					Completed = true;
				}
			}
			else
			{
				CurrentValue = 0;
			}
		}
	}
}

/*
 * What a display shows of an objective: its type, whether it counts within one run, its progress,
 * total, reward and custom parameters. It reads them from the objective as they are now, or from a
 * fresh, untracked objective when made from a specification that is still to come.
 */
using Sticky.Utils.Data;
using Store;

namespace Objectives
{
	public class ObjectiveState
	{
		private readonly Objective objective;

		public ObjectiveState(Objective objective)
		{
			this.objective = objective;
		}

		public ObjectiveState(ObjectiveSpecification specification) : this(Objective.Create(specification))
		{
		}

		public string Identifier
		{
			get { return objective.TypeIdentifier; }
		}

		public bool IsSingleRun
		{
			get { return objective.IsSingleRunObjective; }
		}

		public bool Completed
		{
			get { return objective.Completed; }
		}

		public float Progress
		{
			get { return objective.Progress; }
		}

		public float TotalValue
		{
			get { return objective.TotalValue; }
		}

		public CommodityQuantity Reward
		{
			get { return objective.SaveData.Reward; }
		}

		public IDataContainer CustomData
		{
			get { return objective.SaveData.Custom; }
		}
	}
}

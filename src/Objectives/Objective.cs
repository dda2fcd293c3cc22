/*
 * The base of every objective: a goal counted towards during runs (CurrentValue out of TotalValue)
 * and the reward it gives. Its state and the parameters of its specification live in a data
 * container, its save data, so the collection holding it saves it and makes it again from it. While
 * tracked, a subclass listens to the run's events; once completed it stops, and is awarded and
 * claimed by its scheduler.
 */
using System;
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store;

namespace Objectives
{
	/// <summary>
	/// Reward and Custom read their sub-containers again on every access, so each call to Reward
	/// builds a new CommodityQuantity from the stored "type" and "quantity" (null type and 0 when
	/// missing).
	/// </summary>
	public class ObjectiveData
	{
		public ObjectiveData(DataContainer container)
		{
			Container = container;
		}

		public DataContainer Container { get; private set; }

		public IDataContainer Custom
		{
			get { return Container.GetDataContainer("custom"); }
		}

		public CommodityQuantity Reward
		{
			get
			{
				var reward = Container.GetDataContainer("reward");
				return new CommodityQuantity(new CommodityType(reward.GetString("type", null)), reward.GetFloat("quantity", 0f));
			}
		}
	}

	public abstract class Objective
	{
		private const string TYPE = "type";
		private const string IDENTIFIER = "id";
		private const string VALUE = "value";
		private const string TOTAL = "total";
		private const string COMPLETED = "completed";

		public event Action<Objective> CompletedEvent = a => { };
		public event Action<Objective> ClaimedEvent = a => { };
		public event Action<Objective, float> ProgressEvent = (a, b) => { };

		protected GlobalEvents globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
		private bool tracking;

		public static Objective Create(ObjectiveSpecification specification)
		{
			// Create writes the specification into the same container layout that Load reads, so
			// new and saved objectives are built by one path; a null custom table becomes an empty
			// container.
			var reward = new DataContainer();
			reward.Set("type", specification.reward.Type.Identifier);
			reward.Set("quantity", specification.reward.Quantity);

			var data = new DataContainer();
			data.Set(TYPE, specification.objective);
			data.Set(IDENTIFIER, specification.UniqueIdentifier);
			data.Set(TOTAL, specification.totalValue);
			data.Set("reward", reward);
			data.Set("custom", DataContainerJSONSerializer.Read(specification.custom ?? new Hashtable(), new DataContainer()));
			return Load(data);
		}

		public static Objective Load(IDataContainer data)
		{
			// The stored type name must name a class in the Objectives namespace with a
			// parameterless constructor, since the instance is made by reflection.
			var type = Type.GetType(typeof(Objective).Namespace + "." + data.GetString(TYPE, null));
			var objective = (Objective)Activator.CreateInstance(type);
			objective.SaveData = new ObjectiveData((DataContainer)data);
			return objective;
		}

		public ObjectiveData SaveData { get; private set; }

		public string TypeIdentifier
		{
			get { return GetType().Name; }
		}

		public int UniqueIdentifier
		{
			get { return SaveData.Container.GetInt(IDENTIFIER, 0); }
		}

		public float TotalValue
		{
			get { return SaveData.Container.GetFloat(TOTAL, 0f); }
		}

		/// <summary>
		/// For example, a CurrentValue of 3 with a TotalValue of 10 gives 0.3.
		/// </summary>
		public float Progress
		{
			get { return CurrentValue / TotalValue; }
		}

		public virtual bool IsSingleRunObjective
		{
			get { return false; }
		}

		public bool Completed
		{
			get { return SaveData.Container.GetBool(COMPLETED, false); }
			// Only a change from not completed to completed acts: it stores the flag, stops
			// tracking, then raises CompletedEvent. Setting false does nothing, so completion
			// cannot be undone here.
			protected set
			{
				if (value && !Completed)
				{
					SaveData.Container.Set(COMPLETED, 1);
					SetTracking(false);
					CompletedEvent(this);
				}
			}
		}

		protected float CurrentValue
		{
			get { return SaveData.Container.GetFloat(VALUE, 0f); }
			// ProgressEvent fires only when the stored value actually changes.
			set
			{
				if (value != CurrentValue)
				{
					SaveData.Container.Set(VALUE, value);
					ProgressEvent(this, Progress);
				}
			}
		}

		public void SetTracking(bool track)
		{
			// The tracking flag keeps TrackObjective and StopTracking from running twice in a row,
			// and a completed objective can never be tracked again.
			if (track != tracking && !(track && Completed))
			{
				tracking = track;
				if (track)
				{
					TrackObjective();
				}
				else
				{
					StopTracking();
				}
			}
		}

		public void Award()
		{
			ServiceLocator.Instance.Get<Wallet>().AddCommodityQuantity(SaveData.Reward);
		}

		/// <summary>
		/// Claim gives no reward itself; Award must be called separately to pay into the wallet.
		/// </summary>
		public void Claim()
		{
			SetTracking(false);
			globalEvents.Invoke(new ObjectiveClaimedEvent(this));
			ClaimedEvent(this);
		}

		/// <summary>
		/// The value is set first, so ProgressEvent reports the full progress before CompletedEvent
		/// fires.
		/// </summary>
		public void ForceComplete()
		{
			CurrentValue = TotalValue;
			Completed = true;
		}

		protected abstract void TrackObjective();

		protected abstract void StopTracking();
	}
}

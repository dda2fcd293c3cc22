/*
 * Runs the checkpoints of one game run. Start clears the service, resets the count to -1 and
 * resets difficulty. Each ActivateCheckpoint advances the count, raises difficulty, notifies the
 * channel and CheckpointReached listeners, then moves rewards into the Wallet. Because the service
 * is itself an Inventory, whatever it holds goes into the wallet at each checkpoint and again at
 * game end. The factory wires in the Wallet, the DifficultyService and the GameSettings.json
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store;
using Object = UnityEngine.Object;
using SLinq;

namespace MazeRunner
{
	public class CheckpointService : Inventory, IRunnableService, ICommunicant
	{
		/// <summary>
		/// Passed to CheckpointReached with the zero-based checkpoint number, whether difficulty
		/// actually rose (false once at the maximum), and the rewards.
		/// </summary>
		public struct ActivationData
		{
			public readonly int Number;
			public readonly bool DifficultyIncreased;
			public readonly IEnumerable<CommodityQuantity> Rewards;

			public ActivationData(int number, bool difficultyIncreased, IEnumerable<CommodityQuantity> rewards)
			{
				this.Number = number;
				this.DifficultyIncreased = difficultyIncreased;
				this.Rewards = rewards;
			}
		}



		public event Action<ActivationData> CheckpointReached = delegate { };



		private readonly Hashtable settings;
		private readonly DifficultyService difficultyService;
		private readonly Wallet wallet;

		private IEventDispatcher communicationChannel;

		private int currentCheckpoint;
		private bool running;



		public CheckpointService(Wallet wallet, DifficultyService difficultyService, Hashtable settings) : base(new DataContainer())
		{
			this.settings = settings;
			this.wallet = wallet;
			this.difficultyService = difficultyService;
		}



		public bool IsRunning
		{
			get { return this.running; }
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}



		public void Start()
		{
			this.Clear();
			// Starting at -1 makes the first activation report checkpoint 0, which is also the key
			// used in the reward lookup.
			this.currentCheckpoint = -1;
			this.difficultyService.ResetDifficulty();
			this.running = true;
		}

		public void Stop()
		{
			this.difficultyService.ResetDifficulty();
			this.running = false;
		}

		public void ActivateCheckpoint(CheckpointTrigger trigger)
		{
			this.currentCheckpoint++;
			bool difficultyIncreased = this.difficultyService.IncrementDifficulty();

			if (this.communicationChannel != null) {
				this.communicationChannel.Invoke (new GalvaVik.CheckpointReached ());
			}

			// Reads the reward list mapped to this checkpoint number in checkpointRewardMapping
			// and converts each Hashtable entry into a CommodityQuantity; a missing mapping yields
			// an empty ArrayList, so no rewards.
			IEnumerable<CommodityQuantity> quantities = (this.settings
				.GetTable("checkpointRewardMapping")
				.GetMapped("checkpoint", this.currentCheckpoint, new ArrayList()) as ArrayList)
				.Generic()
				.Select(h => JSON.ToObject<CommodityQuantity>((Hashtable)h));

			// Listeners see the rewards before they reach the wallet.
			CheckpointReached(new ActivationData(this.currentCheckpoint, difficultyIncreased, quantities));

			this.StoreItems(quantities);
		}

		public void ActivateGameEndCheckpoint (GameEndTrigger trigger)
		{
			this.wallet.TakeAllFromInventory(this);
		}


		private void StoreItems(IEnumerable<CommodityQuantity> rewards)
		{
			// Empties this inventory into the wallet, then adds the rewards straight to the wallet
			// rather than to this inventory.
			this.wallet.TakeAllFromInventory(this);

			foreach (CommodityQuantity quantity in rewards) {
				this.wallet.AddCommodityQuantity(quantity);
			}
		}
	}



	public class CheckpointServiceFactory : IServiceFactory<CheckpointService>
	{
		public CheckpointService Construct (IServiceLocator serviceLocator) {
			Wallet wallet = serviceLocator.Get<Wallet>();
			DifficultyService difficultyService = serviceLocator.Get<DifficultyService>();
			Hashtable settings = serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json");
			return new CheckpointService(wallet, difficultyService, settings);
		}
	}

}

/*
 * Holds the current difficulty between 0 and the configured maximum and raises an event on every
 * reset and every successful increment. CheckpointService resets it on Start and Stop and
 * increments it at each checkpoint. The factory reads the settings from GameSettings.json.
 */
using System;
using System.Collections;
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using SLinq;



namespace MazeRunner
{
	public struct DifficultyLevel
	{
		public readonly int Level;

		public DifficultyLevel(int level) {
			this.Level = level;
		}

		public override string ToString() {
			return "DifficultyLevel: " + this.Level;
		}
	}



	public class DifficultyService : IService
	{
		public event Action DifficultyResetEvent = delegate { };
		public event Action<DifficultyLevel> DifficultyIncrementedEvent = delegate { };

		private readonly Hashtable settings;



		public DifficultyService(Hashtable settings)
		{
			this.settings = settings;
		}



		public DifficultyLevel MaxDifficulty
		{
			// Read from settings on each access; it falls back to 10 when maxDifficulty is absent.
			get { return new DifficultyLevel(this.settings.GetInt("maxDifficulty", 10)); }
		}

		/// <summary>
		/// Before any reset, this is the default struct, with level 0.
		/// </summary>
		public DifficultyLevel CurrentDifficulty { get; private set; }



		public void ResetDifficulty()
		{
			this.CurrentDifficulty = new DifficultyLevel(0);
			this.DifficultyResetEvent();
		}

		public bool IncrementDifficulty()
		{
			// At the cap it returns false and fires nothing; with a maximum of 10, the eleventh
			// increment after a reset returns false.
			if (this.CurrentDifficulty.Level < this.MaxDifficulty.Level) {
				this.CurrentDifficulty = new DifficultyLevel(this.CurrentDifficulty.Level + 1);
				this.DifficultyIncrementedEvent(this.CurrentDifficulty);

				UnityEngine.Debug.Log("[DifficultyService] Difficulty incremented to: " + this.CurrentDifficulty.Level);
				return true;
			}
			return false;
		}
	}



	public class DifficultyServiceFactory : IServiceFactory<DifficultyService>
	{
		public DifficultyService Construct (IServiceLocator serviceLocator) {
			Hashtable settings = serviceLocator.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json");
			return new DifficultyService(settings);
		}
	}

}

using System.Collections;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Services;
using UnityEngine;
using Store;

namespace MazeRunner
{
    /// <summary>
    /// Service that calculates and manages the state of the cost of the revive transaction
    /// from revive to revive.
    /// </summary>
    public class ReviveTransactionService : IRunnableService
    {
        private const int MAX_TIER = 10;

        private readonly Hashtable settings;
        private readonly TutorialStateService tutorialStateService;
        
        private int count;

        public ReviveTransactionService( ConfigDataManager dataManager, TutorialStateService tutorialStateService )
        {
            this.tutorialStateService = tutorialStateService;
            this.settings = dataManager.GetHashtableForFileName("GameSettings.json");
        }

        /// <summary>
        /// Increments the count to update the cost of the transaction.
        /// </summary>
        public void IncrementCost()
        {
            count++;
            count = Mathf.Min( count, MAX_TIER );
        }

        /// <summary>
        /// Returns the current transaction of the service.
        /// </summary>
        public Transaction GetTransaction()
        {
            string transactionSku = "gameoverRevive";

            Transaction retVal = new Transaction( transactionSku );
            retVal.AddTags( Tags.AnalyseTag );

            Tier tier = new Tier();
            tier.SetRepeatable( true );
            tier.AddCost( new CommodityCost( Commodities.HardCurrency, GetCost() ) );

            retVal.AddTier( tier );

            return retVal;
        }

        /// <summary>
        /// Returns the cost of a transaction by using the count to calculate
        /// its cost.
        /// </summary>
        public int GetCost()
        {
            bool isInTutorial = tutorialStateService.IsActive(TutorialStateService.TutorialState.GameplayTutorial);
            int baseCost = isInTutorial ? settings.GetInt( "tutorialReviveBase", 0 ) : settings.GetInt( "reviveBase", 3 );
            float cost = Mathf.Pow( baseCost, count );

            return Mathf.RoundToInt( cost );
        }

        public void Start()
        {
            IsRunning = true;
            count = 0;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public bool IsRunning { get; private set; }
    }
}

using Store;
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using UnityEngine;


namespace MazeRunner
{
    /// <summary>
    /// Service to help out with commodity unlocks: checks the wallet to see if a commodity is unlocked
    /// and remembers whether an unlock has been seen. Saves boilerplate
    /// </summary>
    public class UnlocksService : IService
	{
        private Wallet wallet;

        
		public UnlocksService(Wallet wallet)
        {
			this.wallet = wallet;
        }

		public bool IsUnlocked(CommodityType commodityType)
        {
		    return wallet.GetCommodityQuantity(commodityType).Quantity > 0;
        }

        // Bit hacky, to use playerprefs
		public bool IsUnlockSeen(CommodityType commodityType)
        {
            return PlayerPrefs.GetInt(GetUnlockKey(commodityType), 0) > 0;
        }

        public void MarkUnlockAsSeen(CommodityType commodityType)
        {
            PlayerPrefs.SetInt(GetUnlockKey(commodityType), 1);
        }

        private string GetUnlockKey(CommodityType commodityType)
        {
            return "SeenUnlock" + commodityType.Identifier;
        }
    }

    /// <summary>
    /// Constructs instances of UnlocksService.
    /// </summary>
	public class UnlocksServiceFactory : IServiceFactory<UnlocksService>
    {
        /// <summary>
        /// Creates a new instance of UnlocksService, using serviceLocator to acquire whatever dependencies this service requires.
        /// </summary>
        /// <param name="serviceLocator">The ServicLocator instance containing whatever services and dependencies this service requires.</param>
        /// <returns>A new instance of UnlocksService.</returns>
		public UnlocksService Construct(IServiceLocator serviceLocator)
        {
			var wallet = serviceLocator.Get<Wallet>();
            return new UnlocksService(wallet);
        }
    }
}

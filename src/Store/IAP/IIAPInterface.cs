using Store.Events;
using System;

namespace Store.IAP
{
	/// <summary>
	/// The IAP interface is used for all IAP, This is just a basic IAP interface for all Stores to have standard and until we get platform specific code built
	/// http://docs.unity3d.com/ScriptReference/Purchasing.IAPManager.html
	///This is designed to mimic Unitys inbuilt IAP system. because of that it is extremely limiting. 
	/// </summary>
	/// I recomend is to create a IAP superclass, and that all IAP charge systems inherit from this superclass. Can have own IDs or call this script directly.
	/// In anycase the methods would be the same
	public interface IIapInterface {
		/// <summary>
		/// The Event that is called when a product is purchased.
		/// Or when IAP is verified ie you will receive the 'product' productID when you buy it within the IAP system, 
		/// but dont forget that this event can also be called when you are Restoring Purchases.
		/// </summary>
		event Action<string> onProductPurchased;

		/// <summary>
		/// A test to see whether the IAPPlatform is "Purchaseable"
		/// </summary>
		bool IsAvailable { get; }

		/// <summary>
		/// A test to see whether the IAP service is initializing.
		/// </summary>
		bool IsInitializing { get; }

		/// <summary>
		/// Initializes this service Starting the IAP process. This will load all IDs into the IAP
		/// </summary>
		/// <param name="productIds">A list of productIds, Normaly loaded from your IIAPDatabase</param>
		/// <param name="callback">A simple callback to know when it has either been successful or unsuccessfull in initializing.</param>
		void Initialize(string[] productIds, Action callback = null);

		/// <summary>
		/// Reinitializes this service.
		/// </summary>
		void Reinitialize();

		/// <summary>
		/// Gets the prices by ProductId, This will get the ProductID from the Store which was set in InitializeIAP
		/// </summary>
		/// <param name="productIdentifier">Product identifier.</param>
		string GetPrice(string productIdentifier);

		/// <summary>
		/// Purchases the product, This will attempt to make a purchase via the IAP system, 
		/// It will onlymake a purchase if the product is set up within the onlineStore and their all steps completed.
		/// </summary>
		/// <param name="consumable">Flags to determine whether the product is cousumable or not.</param>
		/// <param name="storeIdentifier">Store identifier of the product.</param>
		void PurchaseProduct(string storeIdentifier, bool consumable, IAPTransactionHandler callback = null);

		/// <summary>
		/// This methed should call onProductPurchased for all current purchases of the IAP so that all can be awarded/restored
		/// This is important to keep conditons and rewards always up to date, and If 'onProductPurchased' is setup within a
		/// Awarding system then this will also keep data upto date.
		/// </summary>
		void RestorePurchases(Action<bool> callback = null);
	}
}

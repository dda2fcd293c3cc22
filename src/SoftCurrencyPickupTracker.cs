/*
 * Counts commodity pickup events raised on the global event bus, adding one per event whatever the
 * amount picked up. Subscribing happens in the constructor, and Dispose must be called to
 * unsubscribe.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using Store;

public class SoftCurrencyPickupTracker : Tracker<int>, IDisposable
{
	public SoftCurrencyPickupTracker()
	{
		ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<CommodityPickupEvent>(this.OnPickup, false);
	}

	public void Dispose()
	{
		ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<CommodityPickupEvent>(this.OnPickup);
	}

	private void OnPickup(CommodityPickupEvent evt)
	{
		// Goes through the Tracker setter, so every pickup raises TrackerChanged.
		this.Value++;
	}
}

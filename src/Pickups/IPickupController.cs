/*
 * A disposable controller for one pickup kind that carries a priority. It is initialised with a
 * service locator and tells, for an override type and a rarity, whether it is valid. It can spawn
 * a pickup object for a rarity and can be reset.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Pickups
{
	public interface IPickupController : IDisposable
	{
		int Priority { get; }
		bool IsValid (Type overrideType, RarityMetaData rarity, bool ignoreRestriction);
		void Initialize (IServiceLocator locator);
		GameObject SpawnPickup (RarityMetaData rarity);
		void Reset ();
	}
}

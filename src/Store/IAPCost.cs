/*
 * A cost paid with real money: the product of that identifier bought in the platform's store.
 */
using System;
using UnityEngine;

namespace Store
{
	[Serializable]
	public class IAPCost : ICost
	{
		[SerializeField] private string identifier;
		[SerializeField] private bool consumable;

		public string Identifier
		{
			get { return identifier; }
		}

		public bool Consumable
		{
			get { return consumable; }
		}
	}
}

/*
 * The picture that shows each store offer, by the transaction's identifier, loaded from Resources.
 * An offer with no entry has no picture.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace Store
{
	public class TransactionDescriptionLibrary : ScriptableObject, IService
	{
		[Serializable]
		private class Entry
		{
			[SerializeField] public string transaction;
			[SerializeField] public Sprite sprite;
		}

		[SerializeField] private Entry[] entries = new Entry[0];

		public Sprite GetSprite(Transaction transaction)
		{
			Entry entry = Array.Find(entries, e => e.transaction == transaction.Identifier);
			return entry == null ? null : entry.sprite;
		}
	}

	public class TransactionDescriptionLibraryFactory : ResourceServiceFactory<TransactionDescriptionLibrary>
	{
		protected override string AssetPath { get { return "TransactionDescriptionLibrary"; } }
	}
}

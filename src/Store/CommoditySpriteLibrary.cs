/*
 * The icon of each commodity type, loaded from Resources. A type may have alternative icons by
 * name (a variant for another place in the UI) and a scale for icons set inline in text. A type
 * with no entry, or a name with no alternative, falls back to no icon or to the type's own icon.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace Store
{
	public class CommoditySpriteLibrary : ScriptableObject, IService
	{
		[Serializable]
		private class Alternative
		{
			[SerializeField] public string name;
			[SerializeField] public Sprite sprite;
		}

		[Serializable]
		private class Entry
		{
			[SerializeField, CommodityDropdown] public string commodity;
			[SerializeField] public Sprite sprite;
			[SerializeField] public float scale = 1f;
			[SerializeField] public Alternative[] alternatives = new Alternative[0];
		}

		[SerializeField] private Entry[] entries = new Entry[0];

		public Sprite GetSprite(string identifier, string alternativeName = null)
		{
			return GetSprite(new CommodityType(identifier), alternativeName);
		}

		public Sprite GetSprite(CommodityType type, string alternativeName = null)
		{
			Entry entry = Find(type.Identifier);
			if (entry == null)
			{
				return null;
			}
			Alternative alternative = Array.Find(entry.alternatives, a => a.name == alternativeName);
			return alternative == null ? entry.sprite : alternative.sprite;
		}

		public float GetSpriteScale(string identifier)
		{
			Entry entry = Find(identifier);
			return entry == null ? 1f : entry.scale;
		}

		private Entry Find(string identifier)
		{
			return Array.Find(entries, e => e.commodity == identifier);
		}
	}

	public class CommoditySpriteLibraryFactory : ResourceServiceFactory<CommoditySpriteLibrary>
	{
		protected override string AssetPath { get { return "CommoditySpriteLibrary"; } }
	}
}

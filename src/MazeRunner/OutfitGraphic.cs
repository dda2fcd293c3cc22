/*
 * Inspector-editable data holding a male outfit prefab, a female outfit prefab and a separate head
 * prefab, each exposed through a read-only getter.
 */
using System;
using UnityEngine;

namespace MazeRunner
{
	[Serializable]
	public class OutfitGraphic
	{
		[SerializeField] private GameObject maleOutfitPrefab;
		[SerializeField] private GameObject femaleOutfitPrefab;
		/// <summary>
		/// Exposed unchanged by HeadOverride; nothing in this class combines it with either outfit
		/// prefab.
		/// </summary>
		[SerializeField] private GameObject headOverride;

		public GameObject MaleOutfitPrefab
		{
			get
			{
				return maleOutfitPrefab;
			}
		}

		public GameObject FemaleOutfitPrefab
		{
			get
			{
				return femaleOutfitPrefab;
			}
		}

		public GameObject HeadOverride
		{
			get
			{
				return headOverride;
			}
		}
	}
}

/*
 * Inspector-editable entry linking a character commodity name to a head prefab and the gender that
 * head belongs to.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using MazeRunner;

namespace Store
{
	[Serializable]
	public class CommodityHeadSettings
	{
		[CommodityDropdown("character"), SerializeField] private string characterName;
		[SerializeField] private GameObject headPrefab;
		[SerializeField] private Gender gender;

		public string CharacterName
		{
			get
			{
				return characterName;
			}
		}

		/// <summary>
		/// Returns the serialized reference as is, which is null when it was left unassigned in the
		/// inspector.
		/// </summary>
		public GameObject HeadPrefab
		{
			get
			{
				return headPrefab;
			}
		}
		
		public Gender Gender
		{
			get
			{
				return gender;
			}
		}
	}
}

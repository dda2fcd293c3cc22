/*
 * Inspector-editable pairing of a head prefab with the gender it belongs to.
 */
using System;
using UnityEngine;

namespace MazeRunner
{
	[Serializable]
	public class HeadGraphic
	{
		[SerializeField] private GameObject headPrefab;

		public Gender gender;

		public GameObject HeadPrefab
		{
			get
			{
				return headPrefab;
			}
		}
	}
}

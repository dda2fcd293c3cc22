/*
 * A serializable pairing of a button prefab with string tags picked in the inspector; Tags wraps
 * each string in a new Tag on every enumeration.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Store;

namespace MazeRunner2
{
	[Serializable]
	public class ButtonStyleSetting
	{
		public GameObject Prefab { get { return this.prefab; } }
		public IEnumerable<Tag> Tags
		{
			get
			{
				foreach (string strTag in this.tags)
				{
					yield return new Tag(strTag);
				}
			}
		}

		[SerializeField]
		[MazeRunner.MusicTagDropdown]
		private List<string> tags;

		[SerializeField]
		private GameObject prefab;
	}
}

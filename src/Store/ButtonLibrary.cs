/*
 * A ScriptableObject service that maps tags to button prefabs. The factory loads it from Resources
 * under the name ButtonLibrary and throws when that load returns nothing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Store
{
	public class ButtonLibrary : ScriptableObject, IService
	{
		[SerializeField]
		private GameObject defaultPrefab;

		[SerializeField]
        private MazeRunner2.ButtonStyleSetting[] buttonStyles;



		public GameObject GetButtonPrefab (IEnumerable<Tag> tags) {
			return this.FindButtonPrefab(tags);
		}

		public GameObject GetButtonPrefab (params Tag[] tags) {
			return this.GetButtonPrefab(tags.ToList());
		}


		private GameObject FindButtonPrefab(IEnumerable<Tag> tags)
		{
			// Style order decides the winner: the first style containing any requested tag wins,
			// and requested tags are checked in order within each style; empty tags or no match
			// fall through to defaultPrefab.
			foreach (var entry in this.buttonStyles) {
				foreach (Tag tag in tags) {
					if (entry.Tags.Contains(tag)) {
						return entry.Prefab;
					}
				}
			}
			return this.defaultPrefab;
		}
	}
	
	
	public class ButtonLibraryServiceFactory : IServiceFactory<ButtonLibrary>
	{
		public ButtonLibrary Construct (IServiceLocator serviceLocator) {
			ResourceHandle<ButtonLibrary> handle = Sticky.Utils.ResourceHandle.Load<ButtonLibrary>("ButtonLibrary");
			if (handle.Value == null) {
				throw new Exception("[ButtonLibraryServiceFactory] No 'ButtonLibrary' found in resources");
			}
			return handle.Value;
		}
	}
}

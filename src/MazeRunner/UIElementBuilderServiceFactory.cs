/*
 * Creates the builder service from every GameObject in the UIElements Resources folder that has a
 * UIElementPrefab component; other objects are logged and skipped.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class UIElementBuilderServiceFactory : IServiceFactory<UIElementBuilderService>
	{
		private const string ELEMENTS_PATH = "UIElements";
		
		public UIElementBuilderServiceFactory()
		{
		}
		
		public UIElementBuilderService Construct(IServiceLocator serviceLocator)
		{
			var prefabs = LoadPrefabs();
			
			return new UIElementBuilderService(prefabs);
		}

		/// <summary>
		/// Lazy iterator: loading and filtering run each time the result is enumerated, not when
		/// this method is called.
		/// </summary>
		private static IEnumerable<UIElementPrefab> LoadPrefabs()
		{
			var prefabs = Resources.LoadAll<GameObject>(ELEMENTS_PATH);
			
			foreach(var prefab in prefabs)
			{
				var elem = prefab.GetComponent<UIElementPrefab>();
				
				if(elem == null)
					Debug.Log(string.Format("[UIElementBuilderServiceFactory] Item in the '{0}' folder is missing a 'UIElementPrefab' component!",ELEMENTS_PATH));
				else
					yield return elem;
			}
		}
	}
}

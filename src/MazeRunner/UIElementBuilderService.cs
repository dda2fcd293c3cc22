/*
 * Builds UI elements by cloning a registered prefab, looked up by id, and attaching the clone
 * under a parent transform. The prefab sequence is supplied to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class UIElementBuilderService : IService
	{
		private readonly IEnumerable<UIElementPrefab> prefabs;
		
		/// <summary>
		/// In play mode the sequence is copied to a list once; otherwise it is kept as given, so a
		/// lazy source is enumerated again on each lookup.
		/// </summary>
		public UIElementBuilderService(IEnumerable<UIElementPrefab> prefabs)
		{
			if (Application.isPlaying)
			{
				this.prefabs = prefabs.ToList();
			}
			else
				this.prefabs = prefabs;
		}
		
		public IEnumerable<UIElementPrefab> Prefabs { get { return prefabs; } }
		
		public UIElementPrefab Build(string id , Transform parent)
		{
			var prefab = GetPrefab(id);
			
			if (prefab == null)
				throw new System.Exception("[UIElementBuilderService] No UIElement found with id: " + id);
			
			return Instantiate(prefab , parent);
		}
		
		private UIElementPrefab Instantiate(UIElementPrefab prefab, Transform parent)
		{
			var elem = GameObject.Instantiate(prefab.gameObject);
			
			elem.transform.SetParent(parent);
			elem.transform.Reset();
			
			// Returns the clone's UIElementPrefab component, not the source prefab's.
			return elem.GetComponent<UIElementPrefab>();
		}
		
		/// <summary>
		/// Linear, case-sensitive match on the GameObject name; the first match wins, and null
		/// means an unknown id.
		/// </summary>
		private UIElementPrefab GetPrefab(string id)
		{
			foreach (var item in prefabs)
				if (item.Id == id)
					return item;
			
			return null;
		}
	}
}

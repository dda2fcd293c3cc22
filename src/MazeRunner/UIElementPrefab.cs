/*
 * Root component of a buildable UI element: its GameObject name is its id, and it collects the
 * IUIElementSetting components in its hierarchy so callers can find them by type and id.
 * FindSettings scans the root and the children chosen by GetChildren, including settings a nested
 * UIElement exposes. In play mode the result is cached at Start; before Start, and in the editor,
 * each query rescans.
 */
using System;
using System.Collections.Generic;
using SLinq;
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner
{
	public class UIElementPrefab : MonoBehaviour
	{
		private IUIElementSetting[] cachedSettings;
		
		/// <summary>
		/// Unity appends "(Clone)" to instantiated copies' names, so a built instance's Id differs
		/// from its prefab's.
		/// </summary>
		public string Id { get { return gameObject.name; } }
		
		
		#region Unity callbacks
		
		protected void Start()
		{
			// in the editor, we can't rely on our cached settings, since they are created in the Start function
			if (Application.isPlaying)
				cachedSettings = FindSettings().ToArray();
			else
				cachedSettings = null;
		}
		
		#endregion
		
		
		/// <summary>
		/// Returns the first setting of type T whose Id equals id, ignoring case; a null id matches
		/// any Id. Returns default(T) when nothing matches.
		/// </summary>
		public T Get<T>(string id = null) where T : IUIElementSetting
		{
			foreach (var setting in GetSettings())
			{
				if (setting is T)
				if (id == null || id.Equals(setting.Id, StringComparison.OrdinalIgnoreCase))
					return (T) setting;
			}
			
			return default(T);
		}
		
		/// <summary>
		/// Same matching as Get, but collects every match in scan order; empty when none match.
		/// </summary>
		public List<T> GetAll<T>(string id = null) where T : IUIElementSetting
		{
			var result = new List<T>();
			
			foreach (var setting in GetSettings())
			{
				if (setting is T)
				if (id == null || id.Equals(setting.Id, StringComparison.OrdinalIgnoreCase))
					result.Add((T) setting);
			}
			
			return result;
		}
		
		public IEnumerable<IUIElementSetting> GetSettings()
		{
			if (cachedSettings != null)
				return cachedSettings;
			
			return FindSettings();
		}
		
		private IEnumerable<IUIElementSetting> FindSettings()
		{
			// The root is listed first, so its own settings come before its children's.
			var globals = gameObject.GetChildren(g => g.GetComponent<UIElement>() == null).AddToBeginning(gameObject);
			
			foreach (var go in globals)
			{
				var sub = go.GetComponent<UIElement>();
				
				// A nested UIElement contributes only the settings it exposes, ahead of the
				// components on the same object.
				if (sub != null)
				{
					foreach (var setting in sub.ExposedSettings)
						yield return setting;
				}
				
				var behaviours = go.GetComponents<MonoBehaviour>();
				
				foreach (var behaviour in behaviours)
				{
					if (behaviour is IUIElementSetting)
						yield return behaviour as IUIElementSetting;
				}
			}
		}
	}
}

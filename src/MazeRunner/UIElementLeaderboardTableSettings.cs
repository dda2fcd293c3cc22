/*
 * Each SetData destroys the current rows and builds one row per entry from the entryPrefab element
 * id under entryContainer. Each entry is then handed to its row's
 * UIElementLeaderboardEntrySettings.
 */
using System.Collections.Generic;
using Sticky.GameServices;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class UIElementLeaderboardTableSettings : MonoBehaviour , IUIElementSetting , IUIElementSetting<IEnumerable<LeaderboardEntry>>
	{
		[SerializeField, UIElementID]
		private string entryPrefab;
		[SerializeField]
		private Transform entryContainer;
		
		[SerializeField]
		private string id = "leaderboardTable";
		
		/// <summary>
		/// Row settings in build order, cleared together with the rows.
		/// </summary>
		private List<UIElementLeaderboardEntrySettings> displays = new List<UIElementLeaderboardEntrySettings>();
		
		public string Id { get { return id; } }
		
		public IEnumerable<LeaderboardEntry> Data { get; private set; }
		
		
		public void SetData(IEnumerable<LeaderboardEntry> data)
		{
			Data = data;
			
			Clear();
			
			var builder = ServiceLocator.Instance.Get<UIElementBuilderService>();
			
			foreach (var entry in data)
			{
				var item = builder.Build(entryPrefab, entryContainer);
				// The new clone's Start has not run yet, so this lookup scans its components
				// instead of a cache.
				var setting = item.Get<UIElementLeaderboardEntrySettings>();
				
				displays.Add(setting);
				
				setting.SetData(entry);
			}
		}
		
		public void Clear()
		{
			// Immediate destruction removes old rows before new ones are added, even in play mode.
			entryContainer.DestroyChildrenImmediate();
			displays.Clear();
		}
	}
}

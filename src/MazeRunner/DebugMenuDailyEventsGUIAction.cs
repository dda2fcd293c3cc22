/*
 * Debug GUI panel that lists each DailyEvents enum value except "none" (case-insensitive). Each
 * row shows the value's stored Unix timestamp as a date, plus a Reset button that writes "0" into
 * the timed-events "timestamps" container and saves local data at once. The container is fetched
 * once in the constructor and reused every frame.
 */
using Sticky;
using Sticky.Utils.Data;
using Sticky.Utils.Dailies;
using Sticky.Utils.Services;
using System;
using UnityEngine;


namespace MazeRunner
{
	/// <summary>
	/// Debug access to reset daily events.
	/// </summary>
	public class DebugMenuDailyEventsGUIAction : DebugMenuBaseGUIAction
	{
		private readonly LocalDataManager localDataManager;
		private readonly IDataContainer dailyEventsData;

		public DebugMenuDailyEventsGUIAction()
		{
			IServiceLocator sl = ServiceLocator.Instance;
			localDataManager = sl.Get<LocalDataManager>();
			dailyEventsData = localDataManager.GetDataPacket("timedEvents", true).GetDataContainer("timestamps", new DataContainer());
		}

		protected override void DrawContent()
		{
			string[] eventNames = Enum.GetNames(typeof(DailyEvents));

			foreach (var name in eventNames)
			{
				if (name.ToLower() == "none") continue;

				GUILayout.BeginHorizontal(GUI.skin.box);

				// The shared labelStyle is left-aligned only for this label and then restored, so
				// later widgets keep their alignment.
				TextAnchor temp = labelStyle.alignment;
				labelStyle.alignment = TextAnchor.MiddleLeft;
				GUILayout.Label(name, labelStyle, GUILayout.ExpandWidth(true));
				labelStyle.alignment = temp;



				double time = Convert.ToDouble(dailyEventsData.GetString(name, "0").ToString());

				string flag = TimedEventService.UnixTimeStampToDateTime(time).ToString();

				GUILayout.Label(flag, labelStyle, GUILayout.Width(buttonWidth));



				if (GUILayout.Button("Reset", buttonStyle, GUILayout.Width(buttonWidth * 0.3f), GUILayout.Height(buttonHeight)))
				{
					dailyEventsData.Set(name, "0");
					localDataManager.Save();
				}

				GUILayout.EndHorizontal();
			}
		}
	}
}

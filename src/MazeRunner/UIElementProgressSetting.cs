/*
 * Drives a fill bar by anchoring progressTransform to a fraction of its parent along one of four
 * directions. SetProgress clamps to 0..1 and does nothing when the value is unchanged. SetData can
 * also replace the direction before drawing.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Serialization;
using UnityEngine;

namespace MazeRunner
{
	public class UIElementProgressSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<UIElementProgressSetting.Data>
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			TopToBottom,
			BottomToTop
		}
		
		/// <summary>
		/// Stored value for this setting; progress defaults to 1, full, and is clamped to 0..1 when
		/// read.
		/// </summary>
		public class Data
		{
			[SerializeField]
			private bool overrideDirection;
			[SerializeField]
			private Direction direction;
			[SerializeField , DataTag("normalized")]
			private float progress = 1;
			
			public Data()
			{
				progress = 1;
			}
			
			public Data(float progress)
			{
				this.progress = progress;
			}
			
			public float Progress { get { return Mathf.Clamp01(progress); } }
			public bool HasDirectionOverride { get { return overrideDirection; } }
			public Direction OverrideDirection { get { return direction; } }
		}
		
		[SerializeField]
		private Direction direction;
		[SerializeField]
		private RectTransform parentTransform;
		[SerializeField]
		private RectTransform progressTransform;
		
		[SerializeField]
		private string id = "progress";
		
		/// <summary>
		/// Starts at -1, outside the clamped range, so the first SetProgress always draws.
		/// </summary>
		private float currentProgress = -1;
		
		public string Id { get { return id; } }
		public float CurrentProgress { get { return currentProgress; } }
		
		
		public void SetProgress(float progress)
		{
			progress = Mathf.Clamp01(progress);
			
			if (progress == currentProgress)
				return;
			
			currentProgress = progress;
			
			// Zero offsets make the rectangle match its anchors exactly, so the anchors alone
			// express progress.
			progressTransform.offsetMin = Vector2.zero;
			progressTransform.offsetMax = Vector2.zero;
			
			switch (direction)
			{
				// For 0.25: LeftToRight fills x 0 to 0.25, RightToLeft x 0.75 to 1, TopToBottom y
				// 0.75 to 1, BottomToTop y 0 to 0.25, each across the whole other axis.
				case Direction.LeftToRight:
					progressTransform.anchorMin = Vector2.zero;
					progressTransform.anchorMax = new Vector2(progress , 1f);
					break;
				
				case Direction.RightToLeft:
					progressTransform.anchorMin = new Vector2(1 - progress , 0);
					progressTransform.anchorMax = Vector2.one;
					break;
				
				case Direction.TopToBottom:
					progressTransform.anchorMin = new Vector2(0f , 1f - progress);
					progressTransform.anchorMax = Vector2.one;
					break;
				
				case Direction.BottomToTop:
					progressTransform.anchorMin = Vector2.zero;
					progressTransform.anchorMax = new Vector2(1f , progress);
					break;
			}
		}
		
		
		public void SetData(Data data)
		{
			if (data.HasDirectionOverride)
			{
				// The override stays for later calls; resetting currentProgress forces a redraw
				// even when progress is unchanged.
				direction = data.OverrideDirection;
				currentProgress = -1;
			}
			
			SetProgress(data.Progress);
		}
	}
}

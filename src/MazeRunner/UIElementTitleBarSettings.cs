/*
 * Sets up a title bar in one call. Title text and alignment go to the first LocalizedText on this
 * object or its children. The corner style picks a sprite from the masks array for the first Image
 * found there.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public class UIElementTitleBarSettings : MonoBehaviour , IUIElementSetting , IUIElementSetting<UIElementTitleBarSettings.Data>
	{
		public enum CornerType
		{
			Regular,
			CutTopLeftCorner,
			CutTopRightCorner,
			CutBothTopCorners,
			CutBottomLeftCorner,
			CutBottomRightCorner,
			CutBothBottomCorners
		}
		
		[Serializable]
		public class Data
		{
			[SerializeField]
			public CornerType corners;
			[SerializeField]
			public SerializedString title;
			[SerializeField]
			public TextAnchor alignment;
		}
		
		[Serializable]
		public class CornerMask
		{
			public CornerType corner;
			public Sprite sprite;
		}
		
		[SerializeField]
		private CornerMask[] masks;
		
		[SerializeField]
		private string id = "titleBar";
		
		public string Id { get { return id; } }
		
		
		public void SetData(Data data)
		{
			SetText(data.title);
			SetAlignement(data.alignment);
			
			SetCornerType(data.corners);
		}
		
		public void SetText(StringItem title)
		{
			// GetComponentInChildren also searches this object itself, so the match may be on the
			// root.
			GetComponentInChildren<LocalizedText>().UpdateText(title);
		}
		
		public void SetAlignement(TextAnchor alignment)
		{
			GetComponentInChildren<LocalizedText>().alignment = alignment;
		}
		
		public void SetCornerType(CornerType corners)
		{
			GetComponentInChildren<Image>().sprite = GetMaskSprite(corners);
		}
		
		/// <summary>
		/// Returns the first mask with this corner type. Unmatched types fall back to masks[0], so
		/// masks needs at least one entry. Example: with masks only for Regular and
		/// CutTopLeftCorner, CutBothBottomCorners gets Regular's sprite if that entry comes first.
		/// </summary>
		private Sprite GetMaskSprite(CornerType type)
		{
			for (var i = 0; i < masks.Length ; i++)
			{
				if (masks[i].corner == type)
					return masks[i].sprite;
			}
			
			return masks[0].sprite;
		}
	}
}

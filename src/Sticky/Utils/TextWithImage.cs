/*
 * A Text that can show sprites inside its string. When a subclass turns image formatting on, each
 * <img src="id" charWidth="w" scale="s"/> tag in the text gets a child Image holding the sprite
 * that GetSprite returns for the id, at the tag's scale; images left over from a longer text are
 * hidden.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils
{
	public abstract class TextWithImage : Text
	{
		private static readonly Regex ImageTag = new Regex("<img src=\"(\\d+)\" charWidth=\"\\d+\" scale=\"([^\"]+)\"/>");

		private readonly List<Image> images = new List<Image>();

		protected virtual bool UseImageFormatting
		{
			get { return false; }
		}

		public override string text
		{
			get { return base.text; }
			set
			{
				base.text = value;
				PlaceImages();
			}
		}

		protected virtual Sprite GetSprite(int id)
		{
			return null;
		}

		private void PlaceImages()
		{
			MatchCollection tags = UseImageFormatting ? ImageTag.Matches(text) : null;
			int count = tags == null ? 0 : tags.Count;
			for (int i = 0; i < System.Math.Max(count, images.Count); i++)
			{
				if (i == images.Count)
				{
					var image = new GameObject("Image" + i);
					image.transform.SetParent(transform, false);
					images.Add(image.AddComponent<Image>());
				}
				images[i].gameObject.SetActive(i < count);
				if (i < count)
				{
					images[i].sprite = GetSprite(int.Parse(tags[i].Groups[1].Value));
					images[i].transform.localScale = Vector3.one * float.Parse(tags[i].Groups[2].Value);
				}
			}
		}
	}
}

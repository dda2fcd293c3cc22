/*
 * A sprite with a line of text, such as a commodity icon with its formatted quantity.
 */
using UnityEngine;

namespace MazeRunner
{
	public class SpriteStringPair
	{
		public SpriteStringPair(Sprite sprite, string text)
		{
			Sprite = sprite;
			String = text;
		}

		public Sprite Sprite { get; private set; }
		public string String { get; private set; }
	}
}

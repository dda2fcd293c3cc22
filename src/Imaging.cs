/*
 * Drawing helpers for debug displays: a one-pixel white texture to fill rectangles with the GUI
 * colour, and a random fully opaque colour.
 */
using UnityEngine;

public static class Imaging
{
	private static Texture2D blank;

	public static Texture2D blankTexture
	{
		get
		{
			if (blank == null)
			{
				blank = new Texture2D(1, 1);
				blank.SetPixel(0, 0, Color.white);
			}
			return blank;
		}
	}

	public static Color randomOpaqueColor
	{
		get { return new Color(Random.value, Random.value, Random.value, 1f); }
	}
}

/*
 * Tracks a resolution override on top of the device screen. Until SetResolution runs, the Current
 * values fall back to the Original ones, which in turn fall back to the live Screen values.
 * SetResolution records the native size only on its first call, then scales dpi by the width
 * ratio.
 */
using UnityEngine;

namespace Utils
{
	public static class ScreenSize
	{
		private static int currentWidth;
		private static int currentHeight;
		private static float currentDpi;
		private static int originalWidth;
		private static int originalHeight;



		public static int OriginalWidth {
			get { return originalWidth > 0 ? originalWidth : Screen.width; }
		}

		public static int OriginalHeight {
			get { return originalHeight > 0 ? originalHeight : Screen.height; }
		}

		public static float OriginalDpi {
			get { return Screen.dpi; }
		}

		public static int CurrentWidth {
			get { return currentWidth > 0 ? currentWidth : OriginalWidth; }
		}

		public static int CurrentHeight {
			get { return currentHeight > 0 ? currentHeight : OriginalHeight; }
		}

		public static float CurrentDpi {
			get { return currentDpi > 0F ? currentDpi : OriginalDpi; }
		}



		public static void SetResolution(int width, int height)
		{
			// Captured once, so later calls still measure against the native size rather than a
			// previous override.
			if (originalWidth == 0)
			{
				originalWidth = Screen.width;
				originalHeight = Screen.height;
			}
			Screen.SetResolution(width, height, Screen.fullScreen);
			currentWidth = width;
			currentHeight = height;
			// For example, a screen 1920 wide at 400 dpi resized to 960 wide reports 200 dpi.
			currentDpi = OriginalDpi * ((float)CurrentWidth / (float)OriginalWidth);
		}
	}
}

using UnityEngine;

namespace Utils
{
	public static class ScreenSize
	{
		private static int currentWidth;
		private static int currentHeight;
		private static float currentDpi;



		public static int OriginalWidth {
			get { return Screen.width; }
		}

		public static int OriginalHeight {
			get { return Screen.height; }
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
			Screen.SetResolution(width, height, Screen.fullScreen);
			currentWidth = width;
			currentHeight = height;
			currentDpi = OriginalDpi * ((float)CurrentWidth / (float)OriginalWidth);
		}
	}
}

/*
 * Lowers the screen resolution once per app run, on the first Start of any instance, and keeps the
 * first size in OriginalResolution.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour
{
	private static bool ran = false;
	public static Vector2 OriginalResolution { get; private set; }

	private void Start()
	{
		FixResolution();
	}

	private const int MIN_WIDTH = 480;
	private const int MIN_HEIGHT = 800;
	private void FixResolution()
	{
		// only run once from initial splash screen
		if (ran == true) return;
		ran = true;

		// record initial screen res
		OriginalResolution = new Vector2(Screen.width, Screen.height);

		// limit to scaling down 2x from device resolution, at most
		float widthFactor = Screen.width / MIN_WIDTH;
		float heightFactor = Screen.height / MIN_HEIGHT;
		// Both divisions above are of ints: 1080x1920 gives 2 and 2, so the screen becomes 540x960
		// fullscreen; 720x1280 gives factor 1 and stays unchanged.
		float minFactor = Mathf.Min(widthFactor, heightFactor);
		float factor = Mathf.Clamp(minFactor, 1, 2);
		Screen.SetResolution( Mathf.FloorToInt((float)Screen.width / factor),
		                      Mathf.FloorToInt((float)Screen.height / factor), true );
	}
}

/*
 * Device helpers. A tablet, as Android defines one, is a screen whose shorter side is at least
 * 600 density-independent pixels (160 of them to the inch).
 */
using UnityEngine;

public static class ApplicationUtils
{
	public static bool IsTablet()
	{
		return Mathf.Min(Screen.width, Screen.height) * 160f / Screen.dpi >= 600f;
	}
}

/*
 * Button styles; only NORMAL is defined.
 */
using Sticky.Utils;
using Sticky.Utils.Sound;

using Thinksquirrel.TSGUI;

using UnityEngine;

namespace MazeRunner2
{
	public enum ButtonStyle
	{
		NORMAL,
	}
}

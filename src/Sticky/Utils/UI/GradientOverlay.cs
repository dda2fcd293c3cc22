/*
 * Tints the text or graphic it sits on with a vertical gradient from the top colour to the bottom
 * colour while enabled. Unity applies it to the generated mesh; the stand-in builds no mesh, so
 * here it holds the colours and its enabled state.
 */
using UnityEngine;

namespace Sticky.Utils.UI
{
	public class GradientOverlay : MonoBehaviour
	{
		[SerializeField]
		private Color top = Color.white;
		[SerializeField]
		private Color bottom = Color.black;
	}
}

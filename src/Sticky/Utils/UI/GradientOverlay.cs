/*
 * Tints the text or graphic it sits on with a vertical gradient while enabled. Unity applies it to
 * the generated mesh; the stand-in builds no mesh, so here it holds its enabled state.
 */
using UnityEngine;

namespace Sticky.Utils.UI
{
	public class GradientOverlay : MonoBehaviour
	{
	}
}

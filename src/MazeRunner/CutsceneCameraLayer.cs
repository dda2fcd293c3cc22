/*
 * A CameraLayer subtype that adds nothing, so all its behaviour comes from CameraLayer.
 */
using UnityEngine;

using Sticky.CameraUtils;

namespace MazeRunner
{
	public class CutsceneCameraLayer : CameraLayer
	{
	}
}

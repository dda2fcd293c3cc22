/*
 * A serializable pairing of a maze theme with a minimum and a maximum distance.
 */
using System;

namespace MazeEngine {

[Serializable]
public struct ThemeMinMaxDistance
{
	public MazeTheme theme;
	public float minDistance;
	public float maxDistance;
}

}

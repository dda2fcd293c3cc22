/*
 * A sub-label of a maze theme that hazards and theme items carry; no value is named yet.
 */
namespace MazeEngine
{
	public enum MazeThemeLabel
	{
	}
}

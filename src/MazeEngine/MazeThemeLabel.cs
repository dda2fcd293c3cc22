/*
 * A sub-label of a maze theme that hazards and theme items carry; the first commit names no value.
 */
namespace MazeEngine
{
	public enum MazeThemeLabel
	{
	}
}

/*
 * The look of a stretch of maze. Hazards enter and leave in a theme and levels switch between the
 * themes their hazards connect.
 */
public enum MazeTheme
{
	DUNES
}

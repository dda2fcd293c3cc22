/*
 * Lists the runner's movement states and adds a flag and a name for overriding the animation that
 * plays.
 */
namespace MazeMovement
{
	public enum CharacterState
	{
		None,

		Sprinting,
		Running,
		JumpingUp,
		FallingDown,
		Sliding,
		/// <summary>
		/// Explicit values leave gaps in the numbering, so CorneringLeft is 9, Idle is 11 and
		/// Stumbling is 15.
		/// </summary>
		CorneringLeft = 9,
		CorneringRight,
		Idle,

		RunningWallRight,
		RunningWallLeft,
		Stumbling = 15,
		SlipperySlopeUp,
		SlipperySlopeDown
	}

	public struct OverrideAnimInfo
	{
		public bool 	doOverride;
		public string 	animName;
	}
}

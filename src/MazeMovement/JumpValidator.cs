/*
 * Decides whether the runner may jump: from the ground (within the jump leeway) always, and once
 * more in the air when double jumping is unlocked. Standing on the ground restores that air jump
 * and a jump started in the air spends it.
 */
namespace MazeMovement
{
	public class JumpValidator
	{
		private readonly JumpPhysics jumpPhysics;
		private bool doubleJumpUnlocked;
		private bool airJumpAvailable;

		public JumpValidator(JumpPhysics jumpPhysics)
		{
			this.jumpPhysics = jumpPhysics;
			jumpPhysics.JumpStartEvent += OnJumpStart;
		}

		public bool CanJump
		{
			get
			{
				if (jumpPhysics.GroundedWithLeeway)
				{
					airJumpAvailable = doubleJumpUnlocked;
					return true;
				}
				return airJumpAvailable;
			}
		}

		public void UnlockDoubleJump()
		{
			doubleJumpUnlocked = true;
			airJumpAvailable = true;
		}

		private void OnJumpStart()
		{
			if (!jumpPhysics.GroundedWithLeeway)
			{
				airJumpAvailable = false;
			}
		}
	}
}

/*
 * Base for components that report a runner's movement state and win or loss, check lane switches,
 * signal stumbles and block interaction per context object.
 */
using System;
using UnityEngine;

namespace MazeMovement
{
	public abstract class CharacterStateProvider : MonoBehaviour
	{
		private CharacterState lastState;

		private CharacterState state;

		public bool Won
		{
			get;
			protected set;
		}

		public bool Lost
		{
			get;
			protected set;
		}

		public bool GameOver
		{
			get
			{
				return Won || Lost;
			}
		}

		public CharacterState State
		{
			get
			{
				return state;
			}
			protected set
			{
				// StateChanged fires only when the value differs from the last one set, so setting
				// the same state every frame raises nothing; handlers run before lastState is
				// updated.
				if (value != lastState)
				{
					StateChanged(value);
					lastState = value;
				}
				state = value;
			}
		}

		public event Action<CharacterState> StateChanged = delegate {};

		public abstract event Action<CollisionFlags, Collider> Collision;

		public abstract bool CanSwitchLane(HorizontalInput.Direction directionInput);

		public abstract void SignalStumble();

		public abstract void BlockInteraction(object context);

		public abstract void ReleaseInteractionBlock(object context);
	}
}

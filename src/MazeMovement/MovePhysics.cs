/*
 * Runs the runner along the maze: it advances the view's path by the running speed, on into the
 * connected segment at the end of a path, and into a side path when the player swiped its way
 * within the corner distance before the branch. It steers the character controller towards the
 * view's point in the current lane, changing lanes at the lane speed, and applies the vertical
 * velocity of jumping and sliding. A sideways swipe outside a corner moves one lane within the
 * segment's lane range when nothing blocks the way.
 */
using MazeRuntime;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeMovement
{
	public class MovePhysics
	{
		private readonly CharacterControllerMazePhysics physics;
		private readonly MazeView view;
		private readonly CharacterController controller;
		private readonly RunnerConfiguration config;
		private SideSegmentPath chosenCorner;

		public MovePhysics(CharacterControllerMazePhysics physics, PositionProvider targetPosition, CharacterController controller, RunnerConfiguration config)
		{
			this.physics = physics;
			this.view = (MazeView)targetPosition;
			this.controller = controller;
			this.config = config;
			physics.GetComponentInChildren<HorizontalInput>().onHorizontalMovement += OnHorizontalMovement;
		}

		public void Update(Vector3 verticalVelocity)
		{
			if (view.CurrentPath == null)
			{
				return;
			}

			float deltaTime = Time.deltaTime;
			if (!physics.GameOver)
			{
				Advance(config.RunningAndSprintSpeed * deltaTime);
			}
			view.InCorner = CornerAhead(null) != null;

			PositionProvider.Position data = view.Data;
			Vector3 offset = data.position + data.laneOffset - controller.transform.position;
			float maxSideways = config.LaneLerpSpeed * deltaTime;
			Vector3 motion = data.forward * Vector3.Dot(offset, data.forward)
				+ data.right * Mathf.Clamp(Vector3.Dot(offset, data.right), -maxSideways, maxSideways);
			float maxMotion = config.RunningAndSprintSpeed * deltaTime * config.MaxPhysicsSpeedScale * config.MaxPhysicsSpeedScaleMultiplier;
			if (motion.magnitude > maxMotion)
			{
				motion = motion.normalized * maxMotion;
			}

			controller.Move(motion + verticalVelocity * deltaTime);
			controller.transform.rotation = Quaternion.LookRotation(data.forward);
		}

		public void Advance(float distance)
		{
			SegmentPath path = view.CurrentPath;
			float time = view.CurrentPathTime + distance / path.length;

			if (chosenCorner != null && time >= chosenCorner.changePoint)
			{
				view.CurrentPath = chosenCorner;
				view.CurrentPathTime = chosenCorner.GetTime(path.GetPosition(chosenCorner.changePoint));
				chosenCorner = null;
			}
			else if (time >= 1f && path.connectedSegment != null)
			{
				view.CurrentSegment = path.connectedSegment;
				view.CurrentPathTime = (time - 1f) * path.length / view.CurrentPath.length;
			}
			else
			{
				view.CurrentPathTime = Mathf.Min(time, 1f);
			}
		}

		private SideSegmentPath CornerAhead(CornerInputDirection? direction)
		{
			if (view.CurrentSegment == null || view.CurrentPath != view.CurrentSegment.PathContainer.mainPath)
			{
				return null;
			}

			foreach (SideSegmentPath sidePath in view.CurrentSegment.PathContainer.sidePaths)
			{
				float distance = (sidePath.changePoint - view.CurrentPathTime) * view.CurrentPath.length;
				if (distance >= 0f && distance <= config.TakeCornerDistance && (direction == null || sidePath.inputDirection == direction))
				{
					return sidePath;
				}
			}
			return null;
		}

		private void OnHorizontalMovement(HorizontalInput.Direction direction)
		{
			if (physics.GameOver || !view.AllowedToSwitchLane || view.CurrentSegment == null)
			{
				return;
			}

			if (view.InCorner)
			{
				SideSegmentPath corner = CornerAhead(direction == HorizontalInput.Direction.left ? CornerInputDirection.Left : CornerInputDirection.Right);
				if (corner != null)
				{
					chosenCorner = corner;
					return;
				}
			}

			if (!physics.CanSwitchLane(direction))
			{
				return;
			}

			LaneRange range = view.CurrentSegment.LaneRange;
			Lane lane = direction == HorizontalInput.Direction.right ? view.CurrentLane.MoveRight(range) : view.CurrentLane.MoveLeft(range);
			if (lane.id != view.CurrentLane.id)
			{
				view.CurrentLane = lane;
				view.onLaneSwitched(lane.id);
				ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new RunnerSwitchLaneEvent());
			}
		}
	}
}

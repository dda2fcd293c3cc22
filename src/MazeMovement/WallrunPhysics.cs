/*
 * Wall running, once unlocked (the wall run boost): while the runner is inside a wall run area, a
 * swipe towards the area's wall puts it on the wall, and it runs along the wall's line at running
 * speed until the end of the line or until it leaves the area. The areas report entering and
 * leaving on the runner's local event channel.
 */
using MazeRuntime;
using Sticky.Utils;
using UnityEngine;

namespace MazeMovement
{
	public class WallrunPhysics
	{
		private readonly CharacterController controller;
		private readonly RunnerConfiguration config;
		private readonly MazeView view;
		private WallrunArea area;
		private bool unlocked;

		public WallrunPhysics(CharacterController controller, RunnerConfiguration config, MazeView view, HorizontalInput input)
		{
			this.controller = controller;
			this.config = config;
			this.view = view;
			input.onHorizontalMovement += OnHorizontalMovement;
		}

		public bool Active { get; private set; }
		public WallrunArea.Side ActiveSide { get; private set; }

		public void Unlock()
		{
			unlocked = true;
		}

		public void RegisterCommunicationChannel(IEventDispatcher channel)
		{
			channel.Subscribe<WallrunAreaEntered>(OnAreaEntered);
			channel.Subscribe<WallrunAreaLeft>(OnAreaLeft);
		}

		public void Update()
		{
			if (!Active)
			{
				return;
			}

			controller.GetComponent<CharacterControllerMazePhysics>().MovePhysics.Advance(config.RunningAndSprintSpeed * Time.deltaTime);
			float progress = area.GetProgress(view);
			if (progress >= 1f)
			{
				Active = false;
				return;
			}
			controller.Move(area.GetPosition(view, progress) - controller.transform.position);
		}

		private void OnAreaEntered(WallrunAreaEntered evt)
		{
			area = evt.area;
		}

		private void OnAreaLeft(WallrunAreaLeft evt)
		{
			if (evt.area == area)
			{
				area = null;
				Active = false;
			}
		}

		private void OnHorizontalMovement(HorizontalInput.Direction direction)
		{
			if (!unlocked || area == null || Active)
			{
				return;
			}

			WallrunArea.Side side = direction == HorizontalInput.Direction.right ? WallrunArea.Side.Right : WallrunArea.Side.Left;
			if (area.GetSide(view) == side)
			{
				Active = true;
				ActiveSide = side;
			}
		}
	}
}

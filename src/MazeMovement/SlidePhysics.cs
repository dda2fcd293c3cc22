/*
 * Sliding: a downward swipe, unless blocked or the run is over, makes the runner slide for the
 * slide duration with the character controller shrunk to the slide height, and a new swipe while
 * sliding starts the duration again. In the air a slide pulls the runner down at slide gravity.
 * The slide lasts past its duration while something above leaves no room to stand up.
 */
using System.Collections.Generic;
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeMovement
{
	public class SlidePhysics
	{
		private readonly CharacterController controller;
		private readonly RunnerConfiguration config;
		private readonly CharacterControllerMazePhysics stateProvider;
		private readonly HashSet<object> blockers = new HashSet<object>();
		private Timer slideTimer;
		private Vector3 verticalVelocity;

		public SlidePhysics(MazeView view, VerticalInput input, CharacterController controller, RunnerConfiguration config, CharacterControllerMazePhysics stateProvider)
		{
			this.controller = controller;
			this.config = config;
			this.stateProvider = stateProvider;
			input.onVerticalMovement += OnVerticalMove;
		}

		public bool IsSliding { get; private set; }

		public Vector3 VerticalVelocity()
		{
			if (!IsSliding)
			{
				return Vector3.zero;
			}

			if (!slideTimer && !Physics.Raycast(controller.transform.position, Vector3.up, out RaycastHit hit, config.PhysicsHeight, config.SlideRaycastLayer))
			{
				SetSliding(false);
				return Vector3.zero;
			}

			verticalVelocity = controller.isGrounded ? Vector3.zero : verticalVelocity + Vector3.up * (config.SlideGravity * Time.deltaTime);
			return verticalVelocity;
		}

		public void BlockSliding(object context)
		{
			blockers.Add(context);
		}

		public void ReleaseSlidingBlock(object context)
		{
			blockers.Remove(context);
		}

		private void OnVerticalMove(VerticalInput.Direction direction)
		{
			if (direction != VerticalInput.Direction.down || stateProvider.GameOver || blockers.Count > 0)
			{
				return;
			}

			slideTimer = new Timer(config.SlideDuration);
			if (!IsSliding)
			{
				SetSliding(true);
				ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new RunnerSlideEvent());
			}
		}

		private void SetSliding(bool sliding)
		{
			IsSliding = sliding;
			verticalVelocity = Vector3.zero;
			float height = sliding ? config.SlideHeight : config.PhysicsHeight;
			controller.height = height;
			controller.radius = sliding ? config.SlideRadius : config.PhysicsRadius;
			controller.center = new Vector3(0f, height * 0.5f, 0f);
		}
	}
}

/*
 * Computes the runner's vertical velocity. An up input from VerticalInput is latched into
 * hasJumpInput only when JumpValidator allows it. The owner's per-frame call to VerticalVelocity
 * turns that into an upward speed, adds gravity while airborne, and ends the jump on landing or
 * once the velocity turns downward. Grounded lane switches start a smaller hop through the same
 * flags. Jumping is refused while any blocker context is held, and Dispose removes both
 * subscriptions made in the constructor.
 */
using System;
using MazeMovement;
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;
using Math = Sticky.Utils.Math;

namespace MazeMovement
{
    public class JumpPhysics : IDisposable
    {
        private const float SLIPPERYSLOPE_UP_JUMP_MULTIPLIER = 0.8f;
        private const float SLIPPERYSLOPE_DOWN_JUMP_MULTIPLIER = 0.5f;
        public event Action JumpStartEvent = () => { };
        public event Action JumpEndEvent = () => { };

        private readonly CharacterController controller;
        private Vector3 verticalVelocity;
        private readonly RunnerConfiguration config;
        private readonly CharacterControllerMazePhysics stateProvider;
        private readonly JumpValidator jumpValidator;
        /// <summary>
        /// A set, so adding the same context twice counts once and a single Remove releases it.
        /// </summary>
        private readonly HashSet<object> blockers = new HashSet<object>();
        /// <summary>
        /// One-frame latch; it is cleared at the end of every VerticalVelocity call.
        /// </summary>
        private bool hasJumpInput = false;
        private readonly VerticalInput input;

        public JumpPhysics(MazeView view, VerticalInput input, CharacterController ctrl, RunnerConfiguration config,
            CharacterControllerMazePhysics stateProvider)
        {
            this.controller = ctrl;
            this.verticalVelocity = Vector3.zero;
            this.config = config;
            this.stateProvider = stateProvider;
            this.input = input;
            input.onVerticalMovement += OnVerticalMove;
            jumpValidator = new JumpValidator(this);
            ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Subscribe<RunnerSwitchLaneEvent>(OnSwitchLane);
        }

        public bool IsJumping { get; private set; }

        public bool GroundedWithLeeway
        {
            // True on the ground or when a downward ray from the transform hits any collider
            // within MaxHeightForJump.
            get { return Physics.Raycast(controller.transform.position, -Vector3.up, (float)config.MaxHeightForJump) || controller.isGrounded; }
        }

        private void OnVerticalMove(VerticalInput.Direction dir)
        {
            if (stateProvider.GameOver || blockers.Count > 0) return;
            if (dir == VerticalInput.Direction.up)
            {
                // The result is assigned rather than combined, so a rejected input overwrites an
                // accepted one from the same frame.
                hasJumpInput = jumpValidator.CanJump;
            }
        }

        public void Jump()
        {
            verticalVelocity = Vector3.up * (float)config.JumpForce;
            IsJumping = true;
            JumpStartEvent();
            ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Invoke(new RunnerJumpEvent());
        }
        
        public Vector3 VerticalVelocity()
        {
            // With input latched and no blockers, a new jump starts unless one is already running;
            // in that case the velocity is left as it is for this frame.
            if (hasJumpInput && blockers.Count <= 0)
            {
                if (!IsJumping)
                    Jump();
            }
            else if (controller.isGrounded)
            {
                // Landing resets the speed scale multiplier and zeroes the velocity, raising
                // JumpEndEvent only if a jump was in progress.
                config.MaxPhysicsSpeedScaleMultiplier = 1.0f;
                verticalVelocity = Vector3.zero;
                if (IsJumping)
                {
                    JumpEndEvent();
                }

                IsJumping = false;
            }
            else
            {
                // Gravity is added as given, so it must be negative for a jump to come down.
                // Example: JumpForce 10 and Gravity -30 at 60 fps lose 0.5 per frame, so the
                // velocity turns negative after about 20 frames and the jump ends.
                verticalVelocity += new Vector3(0, (float) (config.Gravity * Time.deltaTime), 0);
                if (verticalVelocity.y < 0)
                {
                    //We're falling, we're not jumping
                    if (IsJumping)
                    {
                        JumpEndEvent();
                    }

                    IsJumping = false;
                }
            }

            hasJumpInput = false;
            return verticalVelocity;
        }

        public void Dispose()
        {
            ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Unsubscribe<RunnerSwitchLaneEvent>(OnSwitchLane);
            input.onVerticalMovement -= OnVerticalMove;
        }

        public void UnlockDoubleJummp()
        {
            jumpValidator.UnlockDoubleJump();
        }

        public void BlockJumping(object context)
        {
            blockers.Add(context);
            // Blocking also cancels any upward velocity at once.
            verticalVelocity = Vector3.zero;
        }

        public void ReleaseJumpingBlock(object context)
        {
            blockers.Remove(context);
        }
        
        private void OnSwitchLane(RunnerSwitchLaneEvent evt)
        {
            if (GroundedWithLeeway && !IsJumping)
            {
                // Setting both flags makes the next VerticalVelocity take the input branch but
                // skip Jump, so the hop keeps ChangeLaneHopForce and raises no jump events.
                hasJumpInput = true;
                IsJumping = true;
                verticalVelocity = Vector3.up * (float) config.ChangeLaneHopForce;
            }
        }
    }
}

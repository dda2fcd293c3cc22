/*
 * Drives a runner through the maze with a CharacterController added at runtime, and splits the
 * motion between MovePhysics, JumpPhysics, SlidePhysics and WallrunPhysics. All four share that
 * controller and the RunnerConfiguration. Each Update runs WallrunPhysics first; only while it is
 * inactive are the jump and slide vertical velocities summed and handed to MovePhysics. Collision
 * callbacks record the surface under the runner, which CanSwitchLane then uses for its capsule
 * sweep, and they raise Collision for other hits. The CharacterState is recomputed every frame in
 * a fixed priority order, while Stumble and the block and release methods affect it from outside.
 */
using System;
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using MazeMovement;
using MazeRuntime;
using MazeRunner;
using MazeView = MazeMovement.MazeView;
using Timer = Sticky.Utils.Timer;
using Math = Sticky.Utils.Math;

namespace MazeMovement
{
    // Physics controller for running around mazes.
    // Sets up the controller parts: general movement, jump, slide and wallrun movement
    // and provides them with a common API + stores the movement state.
    public class CharacterControllerMazePhysics : CharacterStateProvider, ICommunicant
    {
        /// <summary>
        /// Minimum dot product between the previous and current forward vectors for a frame to
        /// count as not cornering; 0.4 is a turn of about 66 degrees. Stumble also writes this
        /// value as the slowed speed multiplier.
        /// </summary>
        private const float TURNSTATE_DOT = 0.4f;

        private Transform trans;
        [SerializeField] private PositionProvider targetPosition;
        [SerializeField] private VerticalInput verticalInput;
        [SerializeField] private HorizontalInput horInput;
        [SerializeField] private HorizontalAnalogInput horAnalogInput;
        [SerializeField] private RunnerConfiguration configuration;
        [SerializeField] private MazeView view;

        /// <summary>
        /// Collider last accepted as floor in OnControllerColliderHit; CanSwitchLane still allows
        /// the switch when its sweep hits only this collider.
        /// </summary>
        private Collider currentFloorCollider;
        private Vector3 lastForward;
        private Vector3 lastPosition;

        /// <summary>
        /// Normal and along-surface forward direction of the latest floor hit; they orient the
        /// lane-change sweep and stay zero until the first floor hit.
        /// </summary>
        private Vector3 surfaceNormal;
        private Vector3 surfaceForward;
        private SprintAbility sprintAbility;

        public override event Action<CollisionFlags, Collider> Collision = delegate { };

        /// <summary>
        /// Looks up the transform on first use and caches it.
        /// </summary>
        private Transform Trans
        {
            get
            {
                if (trans == null)
                {
                    trans = base.transform;
                }

                return trans;
            }
        }

        public WallrunPhysics WallrunPhysics { get; private set; }
        public JumpPhysics JumpPhysics { get; private set; }
        public SlidePhysics SlidePhysics { get; private set; }
        public MovePhysics MovePhysics { get; private set; }

        public CharacterController Controller { get; private set; }
        public CollisionFlags Flags { get; private set; }

        public bool Falling { get; private set; }


        /// <summary>
        /// Sweeps the controller's capsule along the path a lane change would take and allows the
        /// switch only if that path is clear. Example: LaneLerpSpeed 4 gives time 0.5, and with
        /// RunningAndSprintSpeed 10 the path is 5 units forward plus 2 sideways, about 5.39 long.
        /// When grounded it is also raised by half the hop force times 0.5.
        /// </summary>
        public override bool CanSwitchLane(HorizontalInput.Direction directionInput)
        {
            if (directionInput == HorizontalInput.Direction.forward)
            {
                Debug.LogWarning("We can't change lane forward, that makes no sense.");
                return false;
            }

            float time = (float) ((SecureFloat) 2.0f / configuration.LaneLerpSpeed);
            var laneDist = configuration.RunningAndSprintSpeed * time;
            // With an upward normal and forward +z, this cross product is +x, the runner's right
            // side.
            Vector3 surfaceSideway = Vector3.Cross(surfaceNormal, surfaceForward);
            Vector3 laneOffsetDir = directionInput == HorizontalInput.Direction.right
                ? surfaceSideway
                : -surfaceSideway;

            Vector3 offsetDir = surfaceForward * laneDist + laneOffsetDir * 2f;
            if (JumpPhysics.GroundedWithLeeway)
            {
                offsetDir += Vector3.up * (float) configuration.ChangeLaneHopForce * .5f * time;
            }

            float distance = offsetDir.magnitude;
            Vector3 direction = offsetDir / distance;
            // point1 and point2 are the centers of the capsule's bottom and top hemispheres, which
            // is what CapsuleCast expects.
            Vector3 point1 =
                Trans.position + Controller.center + Vector3.up * (-Controller.height * 0.5f + Controller.radius);
            Vector3 point2 = point1 + Vector3.up * (Controller.height - Controller.radius * 2);
            // The Floor, SlipperySlope and Pickup layers are left out of the sweep.
            int mask = ~(1 << LayerMask.NameToLayer("Floor") | 1 << LayerMask.NameToLayer("SlipperySlope") |
                         1 << LayerMask.NameToLayer("Pickup"));
            RaycastHit hit;

            bool hitSomething =
                Physics.CapsuleCast(point1, point2, Controller.radius, direction, out hit, distance,
                    mask);
            return !hitSomething || hit.collider == currentFloorCollider;
        }

        private void Awake()
        {
            sprintAbility = ServiceLocator.Instance.Get<SprintAbility>();
            // Center at half the height puts the bottom of the capsule at the transform's origin.
            Controller = gameObject.AddComponent<CharacterController>();
            Controller.radius = (float) configuration.PhysicsRadius;
            Controller.height = (float) configuration.PhysicsHeight;
            Controller.center = new Vector3(0, (float) configuration.PhysicsHeight * 0.5f, 0);
            Controller.stepOffset = (float) configuration.StepSize;
            Controller.slopeLimit = (float) configuration.SlopeLimit;

            // The sub-physics share one controller and configuration; JumpPhysics and SlidePhysics
            // also get this object for state queries.
            MovePhysics = new MovePhysics(this, targetPosition, Controller, configuration);
            JumpPhysics = new JumpPhysics(view, verticalInput, Controller, configuration, this);
            SlidePhysics = new SlidePhysics(view, verticalInput, Controller, configuration, this);
            WallrunPhysics = new WallrunPhysics(Controller, configuration, view, horInput);
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<RunnerEndEvent>(OnRunnerEnd);
        }

        private void Start()
        {
            // Seeds the previous pose, so the first speed and turn checks compare against the
            // spawn pose.
            lastForward = Trans.forward;
            lastPosition = Trans.position;
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
            // Disposing JumpPhysics drops its input and lane-switch subscriptions.
            JumpPhysics.Dispose();
        }

        private void OnRunnerEnd(RunnerEndEvent evt)
        {
            // Results other than WIN and LOSE leave both flags unchanged.
            if (evt.result == RunnerEndEvent.Result.WIN)
            {
                Won = true;
            }

            if (evt.result == RunnerEndEvent.Result.LOSE)
            {
                Lost = true;
            }
        }

        public override void SignalStumble()
        {
            // A stumble is ignored while already stumbling, sliding, jumping up or falling.
            if (State == CharacterState.Stumbling)
                return;
            if (State != CharacterState.Sliding && State != CharacterState.JumpingUp &&
                State != CharacterState.FallingDown)
            {
                // The coroutine is started by name, so the method must keep the name Stumble.
                StartCoroutine("Stumble");
            }
        }

        private IEnumerator Stumble()
        {
            var locator = ServiceLocator.Instance;
            // An active shield cancels the stumble before any event or slowdown.
            if (locator.Get<ShieldAbility>().AbilityActive)
            {
                yield break;
            }

            locator.Get<GlobalEvents>().Invoke(new RunnerStumbledEvent());
            // Waits while StumbleSpeedMultiplier is not 1, so a new stumble applies only after the
            // previous one has restored full speed.
            while (configuration.StumbleSpeedMultiplier != 1f)
            {
                yield return null;
            }
            // Slows the run to 0.4 of normal speed and drains sprint stamina for the rest of the
            // stumble.
            configuration.StumbleSpeedMultiplier = TURNSTATE_DOT;

            this.State = CharacterState.Stumbling;
            locator.Get<SprintAbility>().DepleteStamina();
            Timer t = new Timer(1.5f);
            // Yields every frame while the Timer built with 1.5f still converts to true, then
            // restores Running and a multiplier of 1.
            while (t)
            {
                yield return null;
            }

            State = CharacterState.Running;
            configuration.StumbleSpeedMultiplier = 1f;
        }

        protected void OnControllerColliderHit(ControllerColliderHit hit)
        {
            // pointOnLine lies on the capsule surface at the transform's height, in the horizontal
            // direction of the hit; directionInput points from there to the hit point.
            Vector3 pointOnLine = trans.position +
                                  Math.FlattenY(hit.point - trans.position).normalized * Controller.radius;
            Vector3 directionInput = (hit.point - pointOnLine).normalized;
            float upDot = Vector3.Dot(directionInput, trans.up);
            // Compares the hit direction's angle above horizontal with slopeLimit. Example with
            // slopeLimit 45: upDot 0.5 gives acos(-0.5) = 120°, minus 90 is 30°, so the test is
            // true. upDot 0.8 gives about 53°, so it is false. Hits at or below that height give
            // zero or a negative angle and are always true.
            bool isSteep = (Mathf.Acos(-upDot) - Mathf.PI * 0.5f) * Mathf.Rad2Deg < hit.controller.slopeLimit;

            float forwardDot = Vector3.Dot(directionInput, trans.forward);
            bool isForwardHit = forwardDot < 0;
            float yDiff = hit.point.y - trans.position.y;


            // The hit becomes the current surface when it passes the slope test or lies less than
            // stepOffset above the feet. With an upward normal, Cross(right, normal) is the
            // runner's forward.
            if (isSteep || yDiff < hit.controller.stepOffset)
            {
                this.surfaceNormal = hit.normal;
                this.surfaceForward = Vector3.Cross(Trans.right, hit.normal);
                this.currentFloorCollider = hit.collider;
            }
            else if (!isForwardHit && hit.collider.gameObject.tag != "Harmless")
            {
                // Any other hit raises Collision with CollidedSides, but only when forwardDot is
                // zero or more and the collider is not tagged Harmless.
                Debug.Log("DeathHit: UpDot: " + upDot + "\tForwardDot: " + forwardDot +
                          "\t yDiff: " + yDiff + " obj: " + (hit.collider.transform.parent != null
                              ? hit.collider.transform.parent.gameObject.name
                              : hit.collider.gameObject.name),
                    hit.collider);
                Collision.Invoke(CollisionFlags.CollidedSides, hit.collider);
            }
        }

        private void Update()
        {
            // While wallrun is active, move, jump and slide are skipped for the frame and Falling
            // keeps its last value.
            WallrunPhysics.Update();

            if (!WallrunPhysics.Active)
            {
                var verticalVelocity = JumpPhysics.VerticalVelocity();
                verticalVelocity += SlidePhysics.VerticalVelocity();
                MovePhysics.Update(verticalVelocity);
                Falling = !JumpPhysics.GroundedWithLeeway && !JumpPhysics.IsJumping;
            }

            State = UpdateCharacterState();
        }

        /// <summary>
        /// States are checked in priority order: wallrun, falling, jumping, sliding and stumbling.
        /// After that come the speed-based idle, cornering, sprinting and running states.
        /// </summary>
        private CharacterState UpdateCharacterState()
        {
            if (WallrunPhysics.Active)
            {
                return WallrunPhysics.ActiveSide == WallrunArea.Side.Right
                    ? CharacterState.RunningWallRight
                    : CharacterState.RunningWallLeft;
            }

            if (Falling)
            {
                return CharacterState.FallingDown;
            }

            if (JumpPhysics.IsJumping)
            {
                return CharacterState.JumpingUp;
            }


            if (SlidePhysics.IsSliding)
            {
                return CharacterState.Sliding;
            }

            if (State == CharacterState.Stumbling)
            {
                return CharacterState.Stumbling;
            }

            // Speed is distance per unscaled second. lastPosition is only refreshed when this line
            // is reached, so after an earlier return the next sample spans every frame since.
            float speed = Vector3.Distance(trans.position, lastPosition) / Time.unscaledDeltaTime;
            lastPosition = trans.position;


            // Idle when there is no current segment or the speed is below 0.5 units per second.
            if (view.CurrentSegment == null || speed < 0.5f)
            {
                return CharacterState.Idle;
            }


            Vector3 currentForward = Trans.forward;
            // lastForward is refreshed on each frame that reaches this point, so cornering needs a
            // change of more than about 66 degrees between two such frames; the sign of the cross
            // product's y picks the side.
            if (Vector3.Dot(lastForward, currentForward) < TURNSTATE_DOT)
            {
                Vector3 cross = Vector3.Cross(currentForward, lastForward);
                bool turnLeft = cross.y < 0;
                lastForward = currentForward;
                return turnLeft ? CharacterState.CorneringLeft : CharacterState.CorneringRight;
            }

            lastForward = currentForward;

            if (sprintAbility.AbilityActive)
            {
                return CharacterState.Sprinting;
            }

            return CharacterState.Running;
        }

        public void RegisterCommunicationChannel(IEventDispatcher evts)
        {
            WallrunPhysics.RegisterCommunicationChannel(evts);
        }

        /// <summary>
        /// The same context object must later be passed to ReleaseInteractionBlock to lift the
        /// lane, jump and slide blocks.
        /// </summary>
        public override void BlockInteraction(object context)
        {
            view.BlockLaneSwitching(context);
            JumpPhysics.BlockJumping(context);
            SlidePhysics.BlockSliding(context);
        }

        public override void ReleaseInteractionBlock(object context)
        {
            view.ReleaseLaneSwitchingBlock(context);
            JumpPhysics.ReleaseJumpingBlock(context);
            SlidePhysics.ReleaseSlidingBlock(context);
        }
    }
}

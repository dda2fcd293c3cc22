/*
 * Holds the runner's tuning values and sets the runner up for a run. Awake hooks communicants to
 * the local event dispatcher and disables every active component under the runner; Configure later
 * positions the runner, loads graphics, tracks difficulty speed and re-enables those components.
 * Running speed eases from a base difficulty speed to the current one over an intro timer, then is
 * scaled by stumble and slippery-slope multipliers and, for sprinting, by the sprint ability.
 */
using System.Collections;
using MazeMovement;
using MazeRunner;
using MazeRuntime;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeMovement
{
	public class RunnerConfiguration : MonoBehaviour
	{
		[SerializeField]
		private RunnerGraphics graphics;

		[SerializeField]
		private LocalEventSystem localEventSystem;

		public readonly SecureFloat MaxPhysicsSpeedScale = 2f;

		public readonly SecureFloat TakeCornerDistance = 5;

		public readonly SecureFloat LaneLerpSpeed = 8;

		public readonly SecureFloat PhysicsRadius = 0.35f;

		public readonly SecureFloat PhysicsHeight = 1.5f;

		public readonly SecureFloat MaxHeightForJump = 0.6f;

		public readonly SecureFloat StepSize = 0.45f;

		public readonly SecureFloat SlopeLimit = 70;

		public readonly SecureFloat Gravity = -27.5f;

		public readonly SecureFloat JumpForce = 10;

		public readonly SecureFloat ChangeLaneHopForce = 2;

		private float maxPhysicsSpeedScaleMultiplier = 1f;

		private SecureFloat slipperySlopeSpeedMultiplier = 1;

		public readonly SecureFloat SlideDuration = 1;

		public readonly SecureFloat SlideHeight = 0.7f;

		public readonly SecureFloat SlideRadius = 0.35f;

		private SecureFloat stumbleSpeedMultiplier = 1;

		private DamageManager manager;

		private GlobalEvents globalEvents;

		private DifficultyService difficultyService;

		private SprintAbility sprintAbility;

		private Hashtable settings;

		private Timer introTimer;

		private float baseDifficultyBasedSpeed;

		private float currentDifficultyBasedSpeed;

		public float? OverrideSpeed { get; set; }

		public RunnerGraphics Graphics
		{
			get
			{
				return graphics;
			}
		}

		public SecureFloat MaxPhysicsSpeedScaleMultiplier
		{
			get
			{
				return maxPhysicsSpeedScaleMultiplier;
			}
			set
			{
				maxPhysicsSpeedScaleMultiplier = value;
			}
		}

		public SecureFloat SlipperySlopeSpeedMultiplier
		{
			get
			{
				return slipperySlopeSpeedMultiplier;
			}
			set
			{
				slipperySlopeSpeedMultiplier = value;
			}
		}

		public SecureFloat SlideGravity
		{
			get
			{
				// Slides fall twice as fast: -27.5 doubles to -55.
				return Gravity * 2;
			}
		}

		public LayerMask SlideRaycastLayer
		{
			get
			{
				// A new mask is built on every read.
				return new LayerMask().Add("ObstacleCollider").Add("Floor");
			}
		}

		public float StumbleSpeedMultiplier
		{
			get
			{
				return stumbleSpeedMultiplier;
			}
			set
			{
				stumbleSpeedMultiplier = value;
			}
		}

		public float RunningAndSprintSpeed
		{
			get
			{
				// Adds the sprint bonus as a fraction of running speed: 12.5 with an additive 0.2
				// gives 15.
				return RunningSpeed + RunningSpeed * sprintAbility.AdditiveRunnerSpeed;
			}
		}

		public float RunningSpeed
		{
			get
			{
				// Mathf.Lerp clamps the progress to 0..1; base 20, current 30 and progress 0.5
				// give 25. The timer and both speeds are only set by Configure, so this needs
				// Configure first.
				float num = Mathf.Lerp(baseDifficultyBasedSpeed, currentDifficultyBasedSpeed, introTimer.progress);
				// An override replaces the eased speed but still gets the multipliers below:
				// override 15 with stumble 0.5 gives 7.5.
				if (OverrideSpeed.HasValue)
				{
					num = OverrideSpeed.Value;
				}
				num *= StumbleSpeedMultiplier;
				num = (float)((SecureFloat)num * SlipperySlopeSpeedMultiplier);
				return num;
			}
		}

		protected void Awake()
		{
			// Only active objects are returned, and this component is among them, so it is
			// disabled too until Configure turns everything back on.
			MonoBehaviour[] componentsInChildren = GetComponentsInChildren<MonoBehaviour>();
			foreach (MonoBehaviour monoBehaviour in componentsInChildren)
			{
				if (monoBehaviour == null)
				{
					Debug.LogError("[RunnerConfiguration] Null monobehaviour on the runner", monoBehaviour);
				}
				else
				{
					if (monoBehaviour is ICommunicant)
					{
						(monoBehaviour as ICommunicant).RegisterCommunicationChannel(localEventSystem.Dispatcher);
					}
					monoBehaviour.enabled = false;
				}
			}
			IServiceLocator instance = ServiceLocator.Instance;
			globalEvents = instance.Get<GlobalEvents>();
			difficultyService = instance.Get<DifficultyService>();
			sprintAbility = instance.Get<SprintAbility>();
		}

		private void UpdateSpeed(DifficultyLevel difficultyLevel)
		{
			// The base speed is the mapping at difficulty 0 and the current one follows the given
			// level; both are recomputed on every difficulty increment.
			baseDifficultyBasedSpeed = (float)settings.GetTable("runnerSpeedMapping").GetMapped("difficulty", 0, 20f);
			currentDifficultyBasedSpeed = (float)DifficultyUtils.GetDifficultyBased(settings.GetTable("runnerSpeedMapping"), difficultyLevel, 20f);
		}

		public void Configure(Segment segment, GameObject model, Hashtable settings, Character character)
		{
			// Settings must be stored before UpdateSpeed runs, since it reads the speed mapping
			// from them.
			this.settings = settings;
			introTimer = new Timer(settings.GetFloat("difficultySpeedEaseInTime", 10f));
			PositionPlayer(segment);
			graphics.SetGraphics(model);
			difficultyService.DifficultyIncrementedEvent += UpdateSpeed;
			UpdateSpeed(difficultyService.CurrentDifficulty);
			// Re-enables the same active set Awake disabled; the DamageManager is added after this
			// loop.
			MonoBehaviour[] componentsInChildren = GetComponentsInChildren<MonoBehaviour>();
			foreach (MonoBehaviour monoBehaviour in componentsInChildren)
			{
				monoBehaviour.enabled = true;
			}
			manager = base.gameObject.AddComponent<DamageManager>();
			manager.Initialize(character, globalEvents, GetComponent<MazeView>(), GetComponent<CharacterControllerMazePhysics>());
		}

		public void ReplacepGraphic(GameObject graphic)
		{
			// The old graphic is cleaned up before the new one is set.
			graphics.CleanupGraphic();
			graphics.SetGraphics(graphic);
		}

		public void ReplaceCharacter(Character c)
		{
			// Needs Configure to have run, since manager is only created there.
			manager.Initialize(c, globalEvents, GetComponent<MazeView>(), GetComponent<CharacterControllerMazePhysics>());
		}

		public void PositionPlayer(Segment segment)
		{
			MazeView component = GetComponent<MazeView>();
			Vector3 vector = segment.GetSpawnPosition();
			RaycastHit hitInfo;
			// Casts down from one unit above the spawn point; on a hit the runner stands half a
			// unit above the ground, otherwise the raw spawn point is used.
			if (Physics.Raycast(vector + Vector3.up, Vector3.down, out hitInfo, float.PositiveInfinity, LayerMask.GetMask("LevelCollider", "ObstacleCollider", "Floor")))
			{
				vector = hitInfo.point + Vector3.up * 0.5f;
			}
			// Assigning the segment sets its main path, so the closest path has to be assigned
			// afterwards or it would be overwritten.
			component.CurrentSegment = segment;
			component.CurrentPath = component.CurrentSegment.GetClosestPath(vector);
			component.CurrentPathTime = component.CurrentPath.GetTime(vector);
			component.CurrentLane = Lane.CalculateNewLane(vector, component);
			component.transform.position = component.Data.position + component.Data.laneOffset;
			// Horizontal placement comes from the path and lane, but height is kept from the
			// grounded spawn point.
			component.transform.position = new Vector3(component.transform.position.x, vector.y, component.transform.position.z);
			component.transform.rotation = Quaternion.LookRotation(component.Data.forward);
		}
	}
}

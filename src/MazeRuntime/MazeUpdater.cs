/*
 * Tracks the player's progress through the maze and drives maze growth and distance reporting. Two
 * coroutines run in this object's coroutine context. One watches the player's current segment; on
 * each change it shifts the two trailing segments and tells the MazeCreator to move its root to
 * the one two steps behind. The other sums per-frame movement and raises a distance event after
 * each unit travelled. Initialize must supply the player first, since both coroutines read its
 * MazeView.
 */
using System.Collections;
using MazeEngine;
using MazeMovement;
using MazeRunner;
using Sticky.Utils;
using UnityEngine;

namespace MazeRuntime
{
	public class MazeUpdater
	{
		private const float DISTANCE_UPDATE_FREQUENCY = 1f;

		private readonly MazeCreator mazeCreator;

		private readonly CoroutineService coroutineService;

		private readonly bool sendRunnerDistanceEvents;

		private readonly GlobalEvents globalEvents;

		private readonly WorldBendingService worldBending;

		private readonly UnityCallbackService callbackService;

		private MazeView view;

		private RunnerConfiguration runnerConfig;

		private float gameTime;

		private float lastUpdate;

		private Segment oneSegBehind;

		private Segment twoSegBehind;

		private Segment respawnSeg;

		private float _curPlayerSpeed;

		private float _curPlayerSpeedWithoutSprint;

		private Segment _currentPlayerSegment;

		private bool active;

		private int _lastSpeedSample = -1;

		private int _lastSpeedWithoutSprintSample = -1;

		/// <summary>
		/// A non-null segment raises a progress event with its entry distance; null is silent.
		/// </summary>
		public Segment CurrentPlayerSegment
		{
			get
			{
				return _currentPlayerSegment;
			}
			private set
			{
				_currentPlayerSegment = value;
				if (_currentPlayerSegment != null)
				{
					globalEvents.Invoke(new RunnerProgressUpdateEvent(_currentPlayerSegment.EntryDistance));
				}
			}
		}

		public float CurrentPlayerSpeedWithoutSprint
		{
			get
			{
				if (runnerConfig == null)
				{
					return 0f;
				}
				// Sampled once per frame and cached, so every read within a frame returns the same
				// value.
				if (Time.frameCount != _lastSpeedWithoutSprintSample)
				{
					_lastSpeedWithoutSprintSample = Time.frameCount;
					_curPlayerSpeedWithoutSprint = runnerConfig.RunningSpeed;
				}
				return _curPlayerSpeedWithoutSprint;
			}
		}

		public SegmentPath CurrentPlayerPath
		{
			get
			{
				return (!(view == null)) ? view.CurrentPath : null;
			}
		}

		public float CurrentPlayerTime
		{
			get
			{
				return (!(view == null)) ? view.CurrentPathTime : 0f;
			}
		}

		public float CurrentPlayerSpeed
		{
			get
			{
				if (runnerConfig == null)
				{
					return 0f;
				}
				if (Time.frameCount != _lastSpeedSample)
				{
					_lastSpeedSample = Time.frameCount;
					_curPlayerSpeed = runnerConfig.RunningAndSprintSpeed;
				}
				return _curPlayerSpeed;
			}
		}

		public Segment RespawnSegment
		{
			get
			{
				// Falls back to oneSegBehind until the first segment change in the main loop sets
				// respawnSeg.
				return respawnSeg ?? oneSegBehind;
			}
		}

		public float DistanceRun { get; private set; }

		public bool Debug { get; set; }

		public MazeUpdater(MazeCreator mazeCreator, CoroutineService coroutineService, ThemeGraphicService themGraphics, WorldBendingService worldBending, UnityCallbackService callbackService, GlobalEvents globalEvents, bool sendRunnerDistanceEvents = true)
		{
			this.callbackService = callbackService;
			this.mazeCreator = mazeCreator;
			this.coroutineService = coroutineService;
			this.sendRunnerDistanceEvents = sendRunnerDistanceEvents;
			this.globalEvents = globalEvents;
			this.worldBending = worldBending;
		}

		public void Initialize(GameObject player, bool isRespawn)
		{
			active = true;
			gameTime = 0f;
			view = player.GetComponent<MazeView>();
			runnerConfig = view.GetComponent<RunnerConfiguration>();
			// Stops coroutines left from an earlier run, so two copies don't update the same trail
			// and distance.
			if (coroutineService.HasContext(this))
			{
				coroutineService.StopContext(this);
			}
			coroutineService.StartCoroutine(UpdateMazeRoutine(), this);
			coroutineService.StartCoroutine(UpdateCharacterDistanceRoutine(), this);
		}

		public void Update()
		{
			if (active)
			{
				gameTime += Time.deltaTime;
				worldBending.ApplyWorldBending(mazeCreator.CurrentLevel.WorldBendingAnimation, gameTime);
			}
		}

		public void Pause()
		{
			active = false;
			coroutineService.StopContext(this);
		}

		public void Resume()
		{
			active = true;
			coroutineService.StartCoroutine(UpdateMazeRoutine(), this);
			coroutineService.StartCoroutine(UpdateCharacterDistanceRoutine(), this);
		}

		public void Stop()
		{
			active = false;
			coroutineService.StopContext(this);
			CurrentPlayerSegment = null;
			oneSegBehind = null;
			twoSegBehind = null;
			respawnSeg = null;
			view = null;
			if (sendRunnerDistanceEvents)
			{
				// A final event reports the distance not yet sent, e.g. total 12.4 with the last
				// event at 12.0 sends 0.4.
				globalEvents.Invoke(new DistanceRunEvent(DistanceRun, DistanceRun - lastUpdate));
			}
			DistanceRun = 0f;
			lastUpdate = 0f;
		}

		private IEnumerator UpdateCharacterDistanceRoutine()
		{
			// Starts from lastUpdate: 0 after Stop, and the last reported total after Pause, so
			// unreported distance is dropped on Resume. Example: with the last event at 2.1 and
			// the total reaching 3.3, the event carries delta 1.2.
			DistanceRun = lastUpdate;
			if (sendRunnerDistanceEvents)
			{
				globalEvents.Invoke(new DistanceRunEvent(DistanceRun, 0f));
			}
			while (true)
			{
				while (!view)
				{
					yield return null;
				}
				yield return null;
				Vector3 lastPos = view.transform.position;
				if (sendRunnerDistanceEvents)
				{
					globalEvents.Invoke(new DistanceRunEvent(DistanceRun, 0f));
				}
				while (view != null)
				{
					Vector3 pos = view.transform.position;
					DistanceRun += (pos - lastPos).magnitude;
					if (DistanceRun - lastUpdate > 1f)
					{
						if (sendRunnerDistanceEvents)
						{
							globalEvents.Invoke(new DistanceRunEvent(DistanceRun, DistanceRun - lastUpdate));
						}
						lastUpdate = DistanceRun;
					}
					lastPos = pos;
					yield return null;
				}
				yield return null;
			}
		}

		/// <summary>
		/// On a fresh start the trail begins at the maze root. The routine waits until the player
		/// leaves the root, then leaves the next segment, so two segments trail the player before
		/// any pruning. On Resume, oneSegBehind is already set and that wait is skipped.
		/// </summary>
		private IEnumerator UpdateMazeRoutine()
		{
			twoSegBehind = mazeCreator.RootSegment;
			if (oneSegBehind == null)
			{
				oneSegBehind = view.CurrentSegment;
				CurrentPlayerSegment = view.CurrentSegment;
				while (view != null && view.CurrentSegment == twoSegBehind)
				{
					yield return null;
				}
				oneSegBehind = view.CurrentSegment;
			}
			CurrentPlayerSegment = view.CurrentSegment;
			while (view != null && view.CurrentSegment == oneSegBehind)
			{
				yield return null;
			}
			if (view == null)
			{
				yield break;
			}
			CurrentPlayerSegment = view.CurrentSegment;
			while (view != null)
			{
				while (view != null && CurrentPlayerSegment == view.CurrentSegment)
				{
					yield return null;
				}
				if (CurrentPlayerSegment == null)
				{
					yield break;
				}
				twoSegBehind = oneSegBehind;
				oneSegBehind = CurrentPlayerSegment;
				respawnSeg = CurrentPlayerSegment;
				CurrentPlayerSegment = view.CurrentSegment;
				// Example: with trail A, B and the player moving from C into D, the trail becomes
				// B, C, respawn is C, and the maze reroots at B with culling from C, destroying A.
				mazeCreator.MoveToSegment(twoSegBehind, oneSegBehind);
				yield return null;
			}
		}
	}
}

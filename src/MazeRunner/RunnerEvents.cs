/*
 * The events of a run that the game services, objectives, audio and analytics listen to on
 * GlobalEvents: the end of a run and its result (reaching camp is WIN, also named SUCCESS), the runner's
 * death, slide and destruction, its progress through the maze, obstacles passed or hit, the death model,
 * the score and UI messages.
 */
using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner
{
	public class RunnerEndEvent : IEvent
	{
		public enum Result
		{
			NONE,
			WIN,
			LOSE,
			SUCCESS = WIN
		}

		public readonly Result result;
		public readonly bool triggeredByDebug;

		public RunnerEndEvent(Result result, bool triggeredByDebug = false)
		{
			this.result = result;
			this.triggeredByDebug = triggeredByDebug;
		}
	}

	public class RunnerDiedEvent : IEvent
	{
		public readonly DamageReason reason;
		public readonly MazeRuntime.Segment segment;

		public RunnerDiedEvent(DamageReason reason, MazeRuntime.Segment segment)
		{
			this.reason = reason;
			this.segment = segment;
		}
	}

	public class RunnerSlideEvent : IEvent
	{
	}

	public class RunnerDestroyedEvent : IEvent
	{
		public readonly GameObject runner;

		public RunnerDestroyedEvent(GameObject runner)
		{
			this.runner = runner;
		}
	}

	public class RunnerProgressUpdateEvent : IEvent
	{
		public readonly float entryDistance;

		public RunnerProgressUpdateEvent(float entryDistance)
		{
			this.entryDistance = entryDistance;
		}
	}

	public class ObstacleDetectionEvent : IEvent
	{
		public readonly List<ObstacleDetectionService.DetectionType> types;
		public readonly DetectableObstacle obstacle;

		public ObstacleDetectionEvent(List<ObstacleDetectionService.DetectionType> types, DetectableObstacle obstacle)
		{
			this.types = types;
			this.obstacle = obstacle;
		}
	}

	public class CollidableObstacleEvent : IEvent
	{
		public readonly bool entered;
		public readonly CollidableType type;

		public CollidableObstacleEvent(bool entered, CollidableType type)
		{
			this.entered = entered;
			this.type = type;
		}
	}

	public class DeathModelSpawnedEvent : IEvent
	{
		public readonly GameObject ragdoll;

		public DeathModelSpawnedEvent(GameObject ragdoll)
		{
			this.ragdoll = ragdoll;
		}
	}

	public class ScoreUpdateEvent : IEvent
	{
		public readonly float score;
		public readonly float delta;

		public ScoreUpdateEvent(float score, float delta)
		{
			this.score = score;
			this.delta = delta;
		}
	}

	public class ShowUIMessageEvent : IEvent
	{
		public readonly string key;

		public ShowUIMessageEvent(string key)
		{
			this.key = key;
		}
	}
}

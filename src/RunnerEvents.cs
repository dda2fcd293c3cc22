/*
 * Run events seen from every namespace: the runner was spawned, it switched lane, the distance it
 * has run so far and since the last update, and a request to shake the camera.
 */
using Sticky.Utils;
using UnityEngine;

public class RunnerSpawnedEvent : IEvent
{
	public readonly GameObject runner;

	public RunnerSpawnedEvent(GameObject runner)
	{
		this.runner = runner;
	}
}

public class RunnerSwitchLaneEvent : IEvent
{
}

public class DistanceRunEvent : IEvent
{
	public readonly float currentDistance;
	public readonly float distanceSinceLastUpdate;

	public DistanceRunEvent(float currentDistance, float distanceSinceLastUpdate)
	{
		this.currentDistance = currentDistance;
		this.distanceSinceLastUpdate = distanceSinceLastUpdate;
	}
}

public class CameraShakeEvent : IEvent
{
	public readonly float duration;
	public readonly float intensity;

	public CameraShakeEvent(float duration, float intensity)
	{
		this.duration = duration;
		this.intensity = intensity;
	}
}

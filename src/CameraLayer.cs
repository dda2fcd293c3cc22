/*
 * A layer of camera behaviours, each with a weight that Blend moves to a target over a time along an
 * easing curve. The layer blends the poses of its weighted behaviours into the positioning it is
 * given, in proportion to their weights; while their weights add up to less than one the given
 * positioning shows through. CrossFade brings one behaviour to full weight and the others to none.
 * The behaviour set in the inspector starts at full weight.
 */
using System.Collections.Generic;
using Sticky.Utils;
using UnityEngine;

public class CameraLayer : MonoBehaviour
{
	private class WeightedBehaviour
	{
		public CameraBehaviour behaviour;
		public float from;
		public float to;
		public Timer timer;
		public EasingFunction easing;

		public float Weight
		{
			get { return easing == null ? to : Mathf.Lerp(from, to, easing.Evaluate(timer.progress)); }
		}
	}

	[SerializeField]
	private CameraBehaviour defaultBehaviour;

	private readonly List<WeightedBehaviour> behaviours = new List<WeightedBehaviour>();

	protected void Awake()
	{
		if (defaultBehaviour != null)
		{
			RegisterBehaviour(defaultBehaviour);
			Find(defaultBehaviour).to = 1f;
		}
	}

	public void RegisterBehaviour(CameraBehaviour behaviour)
	{
		if (Find(behaviour) == null)
		{
			behaviours.Add(new WeightedBehaviour { behaviour = behaviour });
		}
	}

	public void UnregisterBehaviour(CameraBehaviour behaviour)
	{
		behaviours.Remove(Find(behaviour));
	}

	public void Blend(CameraBehaviour behaviour, float weight, float duration, EasingFunction easing)
	{
		var weighted = Find(behaviour);
		if (weighted == null)
		{
			return;
		}
		weighted.from = weighted.Weight;
		weighted.to = weight;
		weighted.timer = new Timer(duration);
		weighted.easing = easing;
	}

	public void CrossFade(CameraBehaviour behaviour, float duration, EasingFunction easing)
	{
		RegisterBehaviour(behaviour);
		foreach (var weighted in behaviours)
		{
			Blend(weighted.behaviour, weighted.behaviour == behaviour ? 1f : 0f, duration, easing);
		}
	}

	public virtual CameraBehaviour.CameraPositioning GetPositionAndOrientation(CameraBehaviour.CameraPositioning currentPositioning)
	{
		var blended = currentPositioning;
		float total = 0f;
		foreach (var weighted in behaviours.ToArray())
		{
			float weight = weighted.Weight;
			if (weight > 0f)
			{
				total += weight;
				blended = CameraBehaviour.CameraPositioning.Lerp(blended, weighted.behaviour.GetPositionAndOrientation(currentPositioning), weight / total);
			}
		}
		return total > 0f ? CameraBehaviour.CameraPositioning.Lerp(currentPositioning, blended, Mathf.Min(total, 1f)) : currentPositioning;
	}

	private WeightedBehaviour Find(CameraBehaviour behaviour)
	{
		return behaviours.Find(w => w.behaviour == behaviour);
	}
}

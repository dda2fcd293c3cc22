/*
 * Scales the playback speed of chosen animation states by a per-animation multiplier and a global
 * multiplier. Awake resolves each named animation through CharacterAnimationSets and records its
 * starting speed. Every Update clamps both multipliers to 0–3 and rewrites each state's speed from
 * that starting speed. FadeGlobalSpeed eases the global multiplier toward a target over time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils;

public class AnimationSpeedMultiplier : MonoBehaviour
{
	public const float MIN_MULTIPLIER = 0f;

	public const float MAX_MULTIPLIER = 3f;

	private CharacterAnimationSets _anim;

	public CharacterAnimationSets anim
	{
		get
		{
			if (_anim == null)
			{
				_anim = GetComponentInChildren<CharacterAnimationSets>();
			}
			return _anim;
		}
	}

	public List<AnimationSpeedInfo> anims = new List<AnimationSpeedInfo>();

	public float globalSpeedMultiplier = 1f;

	/// <summary>
	/// Names are resolved once here using the current animation mode, and entries with an empty
	/// name keep no state and are skipped by Update.
	/// </summary>
	void Awake()
	{
		foreach (AnimationSpeedInfo a in anims)
		{
			if (string.IsNullOrEmpty(a.animation))
			{
				continue;
			}
			a.state = anim[a.animation];
			a.originalSpeed = a.state.speed;
		}
	}

	void Update()
	{
		globalSpeedMultiplier = Mathf.Clamp(globalSpeedMultiplier, MIN_MULTIPLIER, MAX_MULTIPLIER);
		foreach (AnimationSpeedInfo a in anims)
		{
			a.speedMultiplier = Mathf.Clamp(a.speedMultiplier, MIN_MULTIPLIER, MAX_MULTIPLIER);
			if (a.state == null)
			{
				continue;
			}
			// A starting speed of 1 with multipliers 2 and 1.5 gives a speed of 3.
			a.state.speed = a.originalSpeed * a.speedMultiplier * globalSpeedMultiplier;
		}
	}

	/// <summary>
	/// Starts the fade by method name so that the name-based StopCoroutine can cancel a fade
	/// already running before the new one begins.
	/// </summary>
	public Coroutine FadeGlobalSpeed(float targetValue, float duration)
	{
		StopCoroutine("_FadeGlobalSpeed");
		return StartCoroutine("_FadeGlobalSpeed", new FadeInfo(targetValue, duration));
	}

	private IEnumerator _FadeGlobalSpeed(FadeInfo info)
	{
		var start = globalSpeedMultiplier;
		var t = new Timer(info.duration);
		// Steps the multiplier each frame by the timer's progress, then sets it exactly to the
		// target once the loop ends.
		while (t)
		{
			globalSpeedMultiplier = Mathf.Lerp(start, info.targetValue, t.progress);
			yield return null;
		}
		globalSpeedMultiplier = info.targetValue;
	}
}

[System.Serializable]
public class AnimationSpeedInfo
{
	public string animation;

	public float speedMultiplier;

	internal AnimationState state;

	internal float originalSpeed;

	/// <summary>
	/// The multiplier defaults to 1. Without a state, the starting speed is taken as 1.
	/// </summary>
	public AnimationSpeedInfo(string animation) : this(animation, 1f)
	{
	}

	public AnimationSpeedInfo(string animation, float speedMultiplier) : this(animation, speedMultiplier, null)
	{
	}

	public AnimationSpeedInfo(string animation, float speedMultiplier, AnimationState state)
	{
		this.animation = animation;
		this.speedMultiplier = speedMultiplier;
		this.state = state;

		originalSpeed = state == null ? 1f : state.speed;
	}
}

/// <summary>
/// Bundles the target and duration because the name-based StartCoroutine passes a single argument.
/// </summary>
struct FadeInfo
{
	public float targetValue;
	public float duration;

	public FadeInfo(float targetValue, float duration)
	{
		this.targetValue = targetValue;
		this.duration = duration;
	}
}

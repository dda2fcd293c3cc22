/*
 * Easing curves. Easing gives the value between start and end at progress t (0..1) along each
 * curve. EasingFunction is one curve picked by EasingType, evaluated over a 0..1 progress, as the
 * camera layers blend with it.
 */
using UnityEngine;

public static class Easing
{
	public static float EaseInQuad(float start, float end, float t)
	{
		return start + (end - start) * t * t;
	}

	public static float EaseOutQuad(float start, float end, float t)
	{
		return start - (end - start) * t * (t - 2f);
	}

	public static float EaseInOutQuad(float start, float end, float t)
	{
		t *= 2f;
		if (t < 1f)
			return start + (end - start) * 0.5f * t * t;
		t -= 1f;
		return start - (end - start) * 0.5f * (t * (t - 2f) - 1f);
	}

	public static float EaseOutCubic(float start, float end, float t)
	{
		t -= 1f;
		return start + (end - start) * (t * t * t + 1f);
	}

	public static float EaseInOutSine(float start, float end, float t)
	{
		// (1 - cos(pi t)) / 2 written as sin(pi t / 2) squared.
		float s = Mathf.Sin(Mathf.PI * 0.5f * t);
		return start + (end - start) * s * s;
	}

	public static float EaseInExpo(float start, float end, float t)
	{
		return start + (end - start) * Mathf.Pow(2f, 10f * (t - 1f));
	}
}

public enum EasingType
{
	linear,
	easeIn,
	easeOut,
	easeInOut
}

public class EasingFunction
{
	public static readonly EasingFunction easeInOut = Create(EasingType.easeInOut);

	private readonly EasingType type;

	private EasingFunction(EasingType type)
	{
		this.type = type;
	}

	public static EasingFunction Create(EasingType type)
	{
		return new EasingFunction(type);
	}

	public float Evaluate(float t)
	{
		switch (type)
		{
			case EasingType.easeIn:
				return Easing.EaseInQuad(0f, 1f, t);
			case EasingType.easeOut:
				return Easing.EaseOutQuad(0f, 1f, t);
			case EasingType.easeInOut:
				return Easing.EaseInOutQuad(0f, 1f, t);
			default:
				return t;
		}
	}
}

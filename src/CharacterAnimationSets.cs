/*
 * Maps logical animation names to real clip names based on the current mode, and forwards play,
 * blend and query calls to the Animation found in this object or its children. GetName resolves a
 * name through the entry table that Awake builds. The indexer and every playback method use
 * GetName first. The blend and crossfade overloads without a fade time ask AnimationProperties for
 * one, using the resolved name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimationSets : MonoBehaviour, IEnumerable
{
	[System.Serializable]
	public class AnimationForMode
	{
		public AnimationMode mode;

		public string name;
	}

	[System.Serializable]
	public class AnimationEntry
	{
		public string animationName;

		public AnimationForMode[] animationsPerMode;

		/// <summary>
		/// Scans in array order and returns the first entry whose mode is ANY or matches am; if
		/// none matches, it returns def.
		/// </summary>
		public string Get(AnimationMode am, string def)
		{
			AnimationForMode[] array = animationsPerMode;
			for (int i = 0; i < array.Length; i++)
			{
				AnimationForMode afm = array[i];
				if (afm.mode == AnimationMode.ANY)
				{
					return afm.name;
				}
				if (afm.mode == am)
				{
					return afm.name;
				}
			}
			return def;
		}
	}

	public enum AnimationMode
	{
		DEFAULT,
		OFFENSE,
		ANY = 99
	}

	private Animation _anim;

	private AnimationProperties _props;

	private Animation anim
	{
		get
		{
			if (_anim == null)
			{
				_anim = GetComponentInChildren<Animation>();
			}
			return _anim;
		}
	}

	private AnimationProperties props
	{
		get
		{
			if (_props == null)
			{
				_props = GetComponentInChildren<AnimationProperties>();
			}
			return _props;
		}
	}

	public bool generateExceptions;

	public AnimationMode mode;

	public AnimationEntry[] animations;

	/// <summary>
	/// Remembers the mode last seen by each caller object for Changed.
	/// </summary>
	private Dictionary<object, AnimationMode> objects = new Dictionary<object, AnimationMode>();

	private Dictionary<string, AnimationEntry> anims = new Dictionary<string, AnimationEntry>();

	/// <summary>
	/// Only the first entry per animation name is indexed.
	/// </summary>
	void Awake()
	{
		AnimationEntry[] array = animations;
		for (int i = 0; i < array.Length; i++)
		{
			AnimationEntry ae = array[i];
			if (!anims.ContainsKey(ae.animationName))
			{
				anims.Add(ae.animationName, ae);
			}
		}
	}

	public virtual AnimationState this[string name]
	{
		get
		{
			return anim[GetName(name)];
		}
	}
	
	/// <summary>
	/// Unknown names come back unchanged unless generateExceptions is set, in which case they
	/// throw. Passing null as the default makes a missing mode throw too. For example, with only
	/// OFFENSE mapped to "AttackHeavy" for "Attack", DEFAULT mode returns "Attack" or throws.
	/// </summary>
	public string GetName(string name)
	{
		if (!anims.ContainsKey(name))
		{
			if (generateExceptions)
			{
				throw new System.Exception("CharacterAnimationSets does not contain an animation called '" + name + "'");
			}
			return name;
		}
		string ret = anims[name].Get(mode, generateExceptions ? null : name);
		if (ret == null)
		{
			if (generateExceptions)
			{
				throw new System.Exception("CharacterAnimationSets does not contain a entry for mode '" + mode + " for animation '" + name + "'");
			}
			return name;
		}
		return ret;
	}

	/// <summary>
	/// A new caller starts at DEFAULT, so in OFFENSE mode its first call returns true and its next
	/// call returns false.
	/// </summary>
	public bool Changed(object o)
	{
		if (!objects.ContainsKey(o))
		{
			objects.Add(o, AnimationMode.DEFAULT);
		}
		bool ret = mode != objects[o];
		objects[o] = mode;
		return ret;
	}

	public bool IsPlaying(string name)
	{
		return anim.IsPlaying(GetName(name));
	}

	public void Stop(string name)
	{
		anim.Stop(GetName(name));
	}

	public void Blend(string name, float value)
	{
		name = GetName(name);
		// The fade time is looked up under the resolved name, so AnimationProperties must hold an
		// entry for that name.
		anim.Blend(name, value, props.GetFadeInTime(name));
	}

	public void Blend(string name, float value, float fadeTime)
	{
		name = GetName(name);
		anim.Blend(name, value, fadeTime);
	}

	public void CrossFade(string name)
	{
		name = GetName(name);
		anim.CrossFade(name, props.GetFadeInTime(name));
	}

	public void CrossFade(string name, float fadeTime)
	{
		name = GetName(name);
		anim.CrossFade(name, fadeTime);
	}

	public void SyncLayer(int layer)
	{
		anim.SyncLayer(layer);
	}

	public void Sample()
	{
		anim.Sample();
	}

	/// <summary>
	/// Enumerates the Animation's states directly, without any name mapping.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		return anim.GetEnumerator();
	}
}

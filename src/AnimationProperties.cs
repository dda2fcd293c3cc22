/*
 * Keeps the serialized list of per-clip AnimationEntry settings for the Animation found in this
 * object or its children, and applies them in Awake. It offers name lookups for fade time, speed
 * and duration, plus bulk speed multipliers. CopyFrom copies settings from another instance for
 * the states both share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Animation/Animation Properties")]
public class AnimationProperties : MonoBehaviour
{
	public Animation _anim;

	public Animation anim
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

	public List<AnimationEntry> propertyList;

	private Dictionary<string, AnimationEntry> _indexByName;

	/// <summary>
	/// Built once, on first access, from the list; for duplicate names the first entry wins.
	/// CopyFrom clears it so it is rebuilt on next use.
	/// </summary>
	public Dictionary<string, AnimationEntry> indexByName
	{
		get
		{
			if (_indexByName == null && propertyList != null)
			{
				_indexByName = new Dictionary<string, AnimationEntry>(propertyList.Count);
				foreach (AnimationEntry ae in propertyList)
				{
					if (!_indexByName.ContainsKey(ae.name))
					{
						_indexByName.Add(ae.name, ae);
					}
				}
			}
			return _indexByName;
		}
	}

	/// <summary>
	/// Rebuilds the list whenever it is missing or its count differs from the Animation's clip
	/// count.
	/// </summary>
	public List<AnimationEntry> properties
	{
		get
		{
			if (propertyList == null || propertyList.Count != anim.GetClipCount())
			{
				Reload();
			}
			return propertyList;
		}
	}

	public List<Transform> affectedTransforms = new List<Transform>();

	public bool HasAnimation(string state)
	{
		return !(indexByName == null) && indexByName.ContainsKey(state);
	}

	public void Reload()
	{
		propertyList = AnimationEntry.GetList(this, propertyList);
		propertyList.Sort(CompareEntriesByName);
	}

	private static int CompareEntriesByName(AnimationEntry x, AnimationEntry y)
	{
		return x.name.CompareTo(y.name);
	}

	/// <summary>
	/// Rebinds each stored entry to this component before Apply, since the entries write into this
	/// object's Animation.
	/// </summary>
	private void Awake()
	{
		if (propertyList != null)
		{
			foreach (AnimationEntry s in propertyList)
			{
				s.props = this;
				s.Apply();
			}
		}
	}

	/// <summary>
	/// A missing name throws inside the indexer; the exception is caught and logged, and null is
	/// returned.
	/// </summary>
	private AnimationEntry GetEntry(string state)
	{
		try
		{
			if (indexByName != null)
			{
				return indexByName[state];
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Animation entry '" + state + "' not found in properties of: " + base.name + "\n" + e);
		}
		return null;
	}

	/// <summary>
	/// Converts the stored fade fraction to seconds; 0.2 on a 1.5-second duration gives 0.3.
	/// </summary>
	public float GetFadeInTime(string state)
	{
		AnimationEntry entry = GetEntry(state);
		return entry.fadeInTime * GetDuration(state);
	}

	public float GetBaseSpeed(string state)
	{
		AnimationEntry entry = GetEntry(state);
		return entry.speed;
	}

	/// <summary>
	/// Divides clip length by base speed, so a 2-second clip at speed 2 lasts 1 second. The
	/// multiplier is not included.
	/// </summary>
	public float GetDuration(string state)
	{
		return anim[state].length / GetBaseSpeed(state);
	}

	/// <summary>
	/// Sets rather than compounds the multiplier, so calling with 2 twice still leaves every entry
	/// at 2.
	/// </summary>
	public void MultiplyAllSpeed(float mul)
	{
		foreach (AnimationEntry af in propertyList)
		{
			af.speedMultiplier = mul;
		}
	}

	public void MultiplyAnimSpeed(float mul, string nm)
	{
		foreach (AnimationEntry af in propertyList)
		{
			if (af.name == nm)
			{
				af.speedMultiplier = mul;
			}
		}
	}

	/// <summary>
	/// Keeps only entries whose names exist as states here and copies each one through the copy
	/// constructor, which also writes their values into this Animation.
	/// </summary>
	public void CopyFrom(AnimationProperties other)
	{
		if (_indexByName != null)
		{
			_indexByName = null;
		}
		List<AnimationEntry> nae = new List<AnimationEntry>();
		foreach (AnimationEntry ae in other.propertyList)
		{
			foreach (AnimationState state in anim)
			{
				if (state.name == ae.name)
				{
					nae.Add(new AnimationEntry(ae, this));
				}
			}
		}
		propertyList = nae;
	}
}

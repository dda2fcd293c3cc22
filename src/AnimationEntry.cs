/*
 * Holds the per-state settings for one clip of an Animation owned by an AnimationProperties:
 * speed, speed multiplier, layer, fade-in fraction, timed events and mixing transforms. The
 * property setters write speed and layer straight into the live AnimationState. Apply pushes the
 * stored values into the state, adds mixing transforms and adds each event to the clip. A static
 * lookup keeps Apply from adding the same event to the same clip twice. GetList rebuilds the entry
 * list from the current states and reuses old entries by name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class AnimationEntry
{
	public enum EventTab
	{
		none,
		events,
		mixingTransforms,
	}

	[Serializable]
	public class EventTrigger
	{
		/// <summary>
		/// The message name sent by the generated animation event.
		/// </summary>
		public string name = string.Empty;
		public string stringParameter = string.Empty;
		/// <summary>
		/// A fraction of the clip length; Apply multiplies it by the state length to get the event
		/// time in seconds.
		/// </summary>
		public float normalizedTime;
		public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;

		public EventTrigger()
		{
		}

		public EventTrigger(EventTrigger src)
		{
			name = src.name;
			stringParameter = src.stringParameter;
			normalizedTime = src.normalizedTime;
			options = src.options;
		}
	}

	[Serializable]
	public class MixingTransform
	{
		public Transform transform;
		public bool recursive = true;
		public string path = string.Empty;

		public MixingTransform()
		{
		}

		public MixingTransform(MixingTransform src, AnimationProperties props)
		{
			path = src.path;
			recursive = src.recursive;
			Locate(props);
		}

		/// <summary>
		/// Walks up from transform to root and builds a slash-separated name path that excludes
		/// root. For Root/Hips/Spine with transform Spine, the result is "Hips/Spine". If root is
		/// not an ancestor, the walk runs to the top of the hierarchy.
		/// </summary>
		public void SetPath(Transform root)
		{
			var strbld = new StringBuilder();
			bool first = true;
			for (Transform t = transform; t != null && t != root; t = t.parent)
			{
				if (!first)
				{
					strbld.Insert(0, "/");
				}
				first = false;
				strbld.Insert(0, t.name);
			}
			path = strbld.ToString();
		}

		/// <summary>
		/// Resolves the transform from path relative to the owning AnimationProperties object. It
		/// only does this when no transform is set yet and a path exists, so an assigned transform
		/// is never replaced.
		/// </summary>
		public void Locate(AnimationProperties props)
		{
			if (transform == null && !string.IsNullOrEmpty(path))
			{
				transform = props.transform.Find(path);
			}
		}
	}

	/// <summary>
	/// Shared by every entry. It maps an event key to the clips that already received that event,
	/// so the events survive across objects and across repeated Apply calls.
	/// </summary>
	public static Dictionary<string, List<AnimationClip>> clipLookup = new Dictionary<string, List<AnimationClip>>();

	[HideInInspector]
	public EventTab tab;

	public AnimationProperties props;

	public string name;

	public float _speed;

	public int _layer;

	public List<EventTrigger> events = new List<EventTrigger>();

	public bool addMixing = true;

	public List<MixingTransform> mixingTransforms = new List<MixingTransform>();

	public float _speedMultiplier = 1f;

	/// <summary>
	/// Stores the base speed and writes base speed times multiplier into the state; speed 2 with
	/// multiplier 1.5 sets the state to 3.
	/// </summary>
	public float speed
	{
		get
		{
			return _speed;
		}
		set
		{
			_speed = value;
			props.anim[name].speed = value * speedMultiplier;
		}
	}

	/// <summary>
	/// Setting it replaces the multiplier rather than compounding it, and recomputes the state
	/// speed from the stored base speed.
	/// </summary>
	public float speedMultiplier
	{
		get
		{
			return _speedMultiplier;
		}
		set
		{
			_speedMultiplier = value;
			props.anim[name].speed = speed * value;
		}
	}

	public int layer
	{
		get
		{
			return _layer;
		}
		set
		{
			_layer = value;
			props.anim[name].layer = value;
		}
	}

	/// <summary>
	/// Treated as a fraction of the clip duration by AnimationProperties.GetFadeInTime, so 0.2 on a
	/// 1.5-second duration gives 0.3 seconds.
	/// </summary>
	public float _fadeInTime = 0.2f;

	public float fadeInTime
	{
		get
		{
			return _fadeInTime;
		}
		set
		{
			_fadeInTime = value;
		}
	}

	/// <summary>
	/// Reads the starting layer and speed from the live state, so the Animation must already
	/// contain a state named n.
	/// </summary>
	public AnimationEntry(AnimationProperties tgt, string n)
	{
		props = tgt;
		name = n;
		_layer = tgt.anim[name].layer;
		_speed = tgt.anim[name].speed;
	}

	/// <summary>
	/// Uses the property setters, so the copied values are written into the state of newProps. The
	/// speed setter first applies the field-initialized multiplier of 1, and the speedMultiplier
	/// setter then writes the final product.
	/// </summary>
	public AnimationEntry(AnimationEntry ae, AnimationProperties newProps)
	{
		props = newProps;
		name = ae.name;
		fadeInTime = ae._fadeInTime;
		layer = ae.layer;
		speed = ae._speed;
		speedMultiplier = ae._speedMultiplier;
		tab = ae.tab;
		addMixing = ae.addMixing;
		events = CopyEvents(ae);
		mixingTransforms = CopyTransforms(ae, props);
	}

	/// <summary>
	/// Replaces the events with a new list of copied triggers, so later edits to either list do not
	/// affect the other.
	/// </summary>
	public void PasteEvents(List<EventTrigger> from)
	{
		events = new List<EventTrigger>(from.Count);
		foreach (EventTrigger evt in from)
		{
			events.Add(new EventTrigger(evt));
		}
	}

	private List<EventTrigger> CopyEvents(AnimationEntry ae)
	{
		var events = new List<EventTrigger>(ae.events.Count);
		foreach (EventTrigger evt in ae.events)
		{
			events.Add(new EventTrigger(evt));
		}
		return events;
	}

	private List<MixingTransform> CopyTransforms(AnimationEntry ae, AnimationProperties props)
	{
		var transforms = new List<MixingTransform>(ae.events.Count);
		foreach (MixingTransform t in ae.mixingTransforms)
		{
			// Each copy keeps the path and flag but re-resolves its transform against the new
			// properties object.
			transforms.Add(new MixingTransform(t, props));
		}
		return transforms;
	}

	/// <summary>
	/// Returns true only the first time a given clip is registered under name; a later call with
	/// the same pair returns false.
	/// </summary>
	public static bool AddUnique(string name, AnimationClip clip)
	{
		bool flag = !clipLookup.ContainsKey(name);
		if (flag)
		{
			clipLookup.Add(name, new List<AnimationClip>());
		}
		bool flag2 = !clipLookup[name].Contains(clip);
		if (flag2)
		{
			clipLookup[name].Add(clip);
		}
		return flag2;
	}

	private int SortTriggers(EventTrigger a, EventTrigger b)
	{
		return a.normalizedTime.CompareTo(b.normalizedTime);
	}


	/// <summary>
	/// Orders events by ascending normalizedTime.
	/// </summary>
	public void SortArrays()
	{
		events.Sort(SortTriggers);
	}

	public void AddEvent()
	{
		events.Add(new EventTrigger());
		SortArrays();
	}

	public void AddMixingTransform()
	{
		mixingTransforms.Add(new MixingTransform());
		SortArrays();
	}

	/// <summary>
	/// With addMixing set, adds each listed transform that is not null. Otherwise it adds,
	/// non-recursively, every affected transform that is neither listed nor, for a recursive entry,
	/// a descendant of one. For example, a recursive Arm entry excludes Arm and Hand and leaves Leg
	/// to be added. Entries with missing links are logged for each affected transform and do not
	/// filter anything out.
	/// </summary>
	private void ApplyMixingTransforms()
	{
		if (mixingTransforms.Count > 0)
		{
			if (addMixing)
			{
				{
					foreach (MixingTransform mt in mixingTransforms)
					{
						if (mt.transform != null)
						{
							props.anim[name].AddMixingTransform(mt.transform, mt.recursive);
						}
					}
					return;
				}
			}
			foreach (Transform t in props.affectedTransforms)
			{
				bool flag = true;
				foreach (MixingTransform mt2 in mixingTransforms)
				{
					if (mt2 == null || t == null || mt2.transform == null)
					{
						Debug.LogWarning("Animation property " + name + " contains incorrect mixing transform links", props.gameObject);
					}
					else
					{
						flag = (flag && t != mt2.transform && (!mt2.recursive || !t.IsChildOf(mt2.transform)));
					}
				}
				if (flag)
				{
					props.anim[name].AddMixingTransform(t, false);
				}
			}
		}
	}

	/// <summary>
	/// Builds the event key from name, parameter and time, so "Step" with no parameter at 0.5 gives
	/// "Step0.5". On a 2-second clip, that event fires at 1 second. Applying the same entry again,
	/// or from another object sharing the clip, adds nothing.
	/// </summary>
	public void Apply()
	{
		props.anim[name].speed = _speed;
		props.anim[name].layer = _layer;
		ApplyMixingTransforms();
		AnimationClip animClip = props.anim[name].clip;
		if (events.Count > 0)
		{
			foreach (EventTrigger et in events)
			{
				if (AddUnique(et.name + et.stringParameter + et.normalizedTime, animClip))
				{
					AnimationEvent ae = new AnimationEvent();
					ae.functionName = et.name;
					ae.time = et.normalizedTime * props.anim[name].length;
					ae.messageOptions = et.options;
					if (!string.IsNullOrEmpty(et.stringParameter))
					{
						ae.stringParameter = et.stringParameter;
					}
					animClip.AddEvent(ae);
				}
			}
		}
	}

	public static List<AnimationEntry> GetList(AnimationProperties p)
	{
		return GetList(p, new List<AnimationEntry>());
	}

	/// <summary>
	/// Produces one entry per state, in the order the Animation enumerates them. Old entries with
	/// the same name are reused, rebound to p and have their mixing transforms relocated; if
	/// several old entries match, the last one wins. States without a match get fresh entries. A
	/// null oldList returns an empty list.
	/// </summary>
	public static List<AnimationEntry> GetList(AnimationProperties p, List<AnimationEntry> oldList)
	{
		var ret = new List<AnimationEntry>();
		if (oldList != null)
		{
			foreach (AnimationState state in p.anim)
			{
				AnimationEntry af = null;
				foreach (AnimationEntry oaf in oldList)
				{
					if (oaf.name == state.name)
					{
						af = oaf;
						af.props = p;
						foreach (MixingTransform mt in af.mixingTransforms)
						{
							mt.Locate(af.props);
						}
					}
				}
				if (af == null)
				{
					af = new AnimationEntry(p, state.name);
				}
				ret.Add(af);
			}
		}
		return ret;
	}
}

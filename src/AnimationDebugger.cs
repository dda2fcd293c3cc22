/*
 * Draws an on-screen debug bar for each watched animation state, showing its layer, weight,
 * normalized time, name and wrap mode. Awake can replace the watch list with every state of the
 * first Animation found in this object or its children. Outside the editor, Awake then removes the
 * component. Each OnGUI call resizes the color list to one color per watched set, draws one row
 * per state name, and then optionally sorts each set by layer, so the sorted order shows from the
 * next frame on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a helper for watching animations in-game. Attach it to a game object and use the properties list
/// to specify which animations to watch. Alternatively set the monitorAllAnimations to true to get information
/// about all animations.
/// </summary>
public class AnimationDebugger : MonoBehaviour
{
	public float backgroundAlpha = 0.3f;

	[System.Serializable]
	public class AnimationSet
	{
		public List<string> animations = new List<string>();
	}

	public bool monitorAllAnimations = true;

	public bool sortByLayer = true;

	public List<AnimationSet> animationSetsToWatch = new List<AnimationSet>();

	private Animation _animations;

	public List<Color> colors = new List<Color>();

	/// <summary>
	/// Looks up the Animation on this object or its children on first use and caches it, so OnGUI
	/// and LayerSorter share one lookup.
	/// </summary>
	private Animation animations
	{
		get
		{
			if (_animations == null)
			{
				_animations = gameObject.GetComponentInChildren<Animation>();
			}
			return _animations;
		}
	}

	void Awake()
	{
		if (monitorAllAnimations)
		{
			// Runs before the editor check, so the watch list is filled even in builds where the
			// component is destroyed right after.
			MonitorAllStates();
		}
		if (!Application.isEditor)
		{
			GameObject.Destroy(this);
		}
	}

	/// <summary>
	/// Keeps one color per watched set and leaves existing colors in place, so each set keeps its
	/// color from frame to frame. For example, 2 sets and 5 colors removes the 3 entries from index
	/// 2 on, while 4 sets and 1 color adds 3 random opaque colors.
	/// </summary>
	void MakeColors()
	{
		if (colors.Count > animationSetsToWatch.Count)
		{
			colors.RemoveRange(animationSetsToWatch.Count, colors.Count - animationSetsToWatch.Count);
		}
		else
		{
			while (colors.Count < animationSetsToWatch.Count)
			{
				colors.Add(Imaging.randomOpaqueColor);
			}
		}
	}

	void OnGUI()
	{
		if (animations == null || animationSetsToWatch.Count == 0)
		{
			return;
		}
		MakeColors();
		Rect rect = new Rect(5f, 5f, Screen.width - 10f, 20f);
		for (int i = 0; i < animationSetsToWatch.Count; i++)
		{
			Color c = colors[i];
			AnimationSet animSet = animationSetsToWatch[i];
			foreach (string stateName in animSet.animations)
			{
				AnimationState state = animations[stateName];
				// The background uses backgroundAlpha and the weight bar uses twice that, so 0.3
				// gives a 0.6 bar. The bar width scales with weight, so weight 0.5 on a 1000-pixel
				// row fills 500 pixels.
				c.a = backgroundAlpha;
				GUI.color = c;
				GUI.DrawTexture(rect, Imaging.blankTexture);
				c.a *= 2f;
				GUI.color = c;
				GUI.DrawTexture(new Rect(rect.x, rect.y, rect.width * state.weight, rect.height), Imaging.blankTexture);
				// Label text is white while the state is playing and black otherwise.
				GUI.color = animations.IsPlaying(stateName) ? Color.white : Color.black;
				Rect label = rect;
				// Labels sit at x offsets of 10, 80, 170 and 265 from the row's left edge.
				label.x += 10f;
				GUI.Label(label, string.Format("L: {0:00}", state.layer));
				label.x += 70f;
				GUI.Label(label, string.Format("W: {0:#0.000}", state.weight));
				label.x += 90f;
				GUI.Label(label, string.Format("NT: {0:#0.000}", state.normalizedTime));
				label.x += 95f;
				GUI.Label(label, state.name + " (" + state.wrapMode + ")");
				// Rows are 20 pixels high with a 1-pixel gap, so each row is 21 pixels below the
				// last.
				rect.y += rect.height + 1f;
			}
		}
		if (sortByLayer)
		{
			SortByLayer(animationSetsToWatch);
		}
	}

	/// <summary>
	/// Replaces every existing set with one set that holds the names of all states in enumeration
	/// order.
	/// </summary>
	public void MonitorAllStates()
	{
		AnimationSet allAnimations = new AnimationSet();
		foreach (AnimationState state in animations)
		{
			allAnimations.animations.Add(state.name);
		}
		animationSetsToWatch.Clear();
		animationSetsToWatch.Add(allAnimations);
	}

	public void SortByLayer(IEnumerable<AnimationSet> sets)
	{
		foreach (AnimationSet set in sets)
		{
			set.animations.Sort(new System.Comparison<string>(LayerSorter));
		}
	}

	/// <summary>
	/// Sorts higher layers first and breaks ties by ascending name, so a layer-2 state comes before
	/// any layer-0 state.
	/// </summary>
	private int LayerSorter(string animA, string animB)
	{
		AnimationState stateA = animations[animA];
		AnimationState stateB = animations[animB];
		int layerCmp = stateB.layer.CompareTo(stateA.layer);
		if (layerCmp == 0)
		{
			return stateA.name.CompareTo(stateB.name);
		}
		return layerCmp;
	}
}

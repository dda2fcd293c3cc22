/*
 * Routes animation event calls to other game objects. Forward receives a message, looks up its
 * function name among registered identifiers and sends that message to each listed object. Awake
 * builds the name index from the serialized entries, and Add registers more at runtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Animation/Player Animation Events")]
public class AnimationEventsDistributor : MonoBehaviour
{
	public List<DistributionDescription> entries = new List<DistributionDescription>();

	public SendMessageOptions mode = SendMessageOptions.DontRequireReceiver;

	public Dictionary<string, List<GameObject>> indexed = new Dictionary<string, List<GameObject>>();

	private void Awake()
	{
		// Entries with the same identifier are merged into the first one's target list, skipping
		// objects already present.
		foreach (var desc in entries)
		{
			List<GameObject> existing;
			if (indexed.TryGetValue(desc.identifier, out existing))
			{
				foreach (var g in desc.forwardTo)
				{
					if (!existing.Contains(g))
						existing.Add(g);
				}
			}
			else
			{
				// Stores the entry's own list rather than a copy, so later merges also change that
				// entry's forwardTo.
				indexed.Add(desc.identifier, desc.forwardTo);
			}
		}
	}

	public bool Add(string identifier, params GameObject[] forwardTo)
	{
		var desc = new DistributionDescription(identifier, forwardTo);
		return Add(desc);
	}

	/// <summary>
	/// Returns true when the identifier is new or when at least one new target was added to an
	/// existing identifier.
	/// </summary>
	public bool Add(DistributionDescription desc)
	{
		if (!indexed.ContainsKey(desc.identifier))
		{
			entries.Add(desc);
			indexed.Add(desc.identifier, desc.forwardTo);
			return true;
		}
		else
		{
			var entry = indexed[desc.identifier];
			var added = false;
			foreach (var g in desc.forwardTo)
			{
				if (!entry.Contains(g))
				{
					added = true;
					entry.Add(g);
				}
			}
			return added;
		}
	}

	/// <summary>
	/// Splits "Hit&gt;&gt;Heavy" into the name "Hit" and the parameter "Heavy". With "Hit&gt;&gt;",
	/// empty parts are dropped, leaving a null parameter. Names with no registered identifier are
	/// ignored.
	/// </summary>
	public void Forward(string func)
	{
		string funcName = func;
		string funcParam = null;
		//message string goes like this: "functionName>>funcionParameterString"
		if (funcName.Contains(">>"))
		{
			string[] funcStrings = funcName.Split(new string[] { ">>" }, StringSplitOptions.RemoveEmptyEntries);
			funcName = funcStrings[0];
			funcParam = funcStrings.Length > 1 ? funcStrings[1] : null;
		}
		
		if (!indexed.ContainsKey(funcName))
			return;

		var targets = indexed[funcName];
		
		foreach (var tg in targets)
		{
			tg.SendMessage(funcName, funcParam, mode);
		}
	}
}

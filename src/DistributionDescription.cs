/*
 * Pairs a message identifier with the objects it should be forwarded to. The constructor interns
 * the identifier and copies the targets into a new list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DistributionDescription
{
	public string identifier = string.Empty;
	
	public List<GameObject> forwardTo = new List<GameObject>();

	public DistributionDescription(string identifier, IEnumerable<GameObject> forwardTo)
	{
		this.identifier = string.Intern(identifier);
		this.forwardTo = new List<GameObject>(forwardTo);
	}
}

/*
 * Helpers for collections: picking one element of a list at random.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Collections
{
	public static T PickRandom<T>(List<T> list)
	{
		return list[Random.Range(0, list.Count)];
	}
}

/*
 * One objective as the chapter data writes it: the name of its type, the value to reach, its reward
 * and the custom parameters the objective reads (an obstacle, a character, a commodity...).
 * ChapterService gives every specification a unique identifier.
 */
using System;
using System.Collections;
using Store;
using UnityEngine;

namespace Objectives
{
	[Serializable]
	public class ObjectiveSpecification
	{
		[SerializeField] public string objective;
		[SerializeField] public float totalValue;
		[SerializeField] public CommodityQuantity reward;
		[SerializeField] public Hashtable custom;

		public string Objective
		{
			get { return objective; }
		}

		public int UniqueIdentifier
		{
			get;
			set;
		}
	}
}

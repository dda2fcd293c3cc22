/*
 * Keeps the Renderer on this object at the serialized sorting order, in edit mode too, so a
 * changed SortingOrder is applied on the next Update.
 */
using UnityEngine;
using Sticky.Utils;


namespace GalvaVik
{
	[RequireComponent(typeof(Renderer))]
	[ExecuteInEditMode]
	public class SetSortingOrder
	: MonoBehaviour
	{
		[SerializeField]
		private int sortingOrder;

		public int SortingOrder
		{
			get{return sortingOrder;}
			set{sortingOrder = value;}
		}

		private Renderer targetRenderer;

		protected void Update()
		{
			// The Renderer is fetched lazily and retried every frame while none is found.
			if (targetRenderer == null)
			{
			    targetRenderer = GetComponent<Renderer>();
			}

			if (targetRenderer != null && targetRenderer.sortingOrder != sortingOrder)
			{
			    targetRenderer.sortingOrder = sortingOrder;
			}
		}
	}
}

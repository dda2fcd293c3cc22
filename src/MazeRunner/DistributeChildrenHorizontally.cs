/*
 * Spaces the direct children of this RectTransform evenly along x, in edit mode as well as play
 * mode. OnEnable lays them out once and caches the child count and width. Update lays them out
 * again only when the child count, the width or skipFirstAndLast differs from the cached values.
 */
using UnityEngine;

namespace MazeRunner
{
	/// <summary>
	/// Distributes all direct children of this transform horizontally across the available space in the parent Rect.
	/// </summary>
	[ExecuteInEditMode]
	public class DistributeChildrenHorizontally : MonoBehaviour
	{
		[SerializeField] private bool skipFirstAndLast;
		
		private RectTransform rectTransform;
		private int prevChildCount;
		private float prevWidth;
		private bool prevSkipFirstAndLast;

		protected void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
		}

		private void OnEnable()
		{
			LayoutElements();
			prevChildCount = transform.childCount;
			prevWidth = rectTransform.rect.width;
		}

		protected void Update()
		{
			if (	transform.childCount != prevChildCount
				||	!Mathf.Approximately(rectTransform.rect.width, prevWidth)
				||	skipFirstAndLast != prevSkipFirstAndLast)
			{
				LayoutElements();
				prevChildCount = transform.childCount;
				prevWidth = rectTransform.rect.width;
				prevSkipFirstAndLast = skipFirstAndLast;
			}
		}

		private void LayoutElements()
		{
			float width = rectTransform.rect.width;
			
			// Place direct children
			int childCount = transform.childCount;
			for (int i = 0; i < childCount; ++i)
			{
				RectTransform child = transform.GetChild(i).GetComponent<RectTransform>();
				Vector2 childPosition = child.anchoredPosition;
				
				if (skipFirstAndLast)
				{
					// Leaves a gap at both edges. With 3 children and width 400, step is 100, so
					// the children sit at x = 100, 200 and 300.
					float step = width / (childCount + 1);
					childPosition.x = step + step * i;
				}
				else
				{
					// Pins the first child to 0 and the last to width. Three children over width
					// 400 land at 0, 200 and 400. Max stops a single child from dividing by zero
					// and places it at 0.
					childPosition.x = width / Mathf.Max(1, childCount - 1) * i;
				}
				
				child.anchoredPosition = childPosition;
			}
		}
	}
}

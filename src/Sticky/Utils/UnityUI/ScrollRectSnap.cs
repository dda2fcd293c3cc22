/*
 * Snaps a horizontal ScrollRect to one of its evenly spaced elements. When a drag ends it eases to
 * the element nearest the scroll position; SnapTo eases to a given element and SetTo jumps there.
 * IndexChangedEvent tells when the element snapped to changes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sticky.Utils.UnityUI
{
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollRectSnap : MonoBehaviour, IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private float snapTime = 0.25f;

		public event Action<ScrollRectSnap> IndexChangedEvent;

		public int CurrentIndex { get; private set; }

		public int NumberOfElements { get; set; }

		private ScrollRect ScrollRect
		{
			get { return GetComponent<ScrollRect>(); }
		}

		public void SetTo(int index)
		{
			StopCoroutine("Snap");
			ChangeIndex(index);
			ScrollRect.horizontalNormalizedPosition = PositionOf(CurrentIndex);
		}

		public void SnapTo(int index)
		{
			StopCoroutine("Snap");
			ChangeIndex(index);
			StartCoroutine("Snap", PositionOf(CurrentIndex));
		}

		public void OnDrag(PointerEventData eventData)
		{
			StopCoroutine("Snap");
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			SnapTo(Mathf.RoundToInt(ScrollRect.horizontalNormalizedPosition * (NumberOfElements - 1)));
		}

		private float PositionOf(int index)
		{
			return NumberOfElements > 1 ? (float)index / (NumberOfElements - 1) : 0f;
		}

		private void ChangeIndex(int index)
		{
			index = Mathf.Clamp(index, 0, NumberOfElements - 1);
			if (index != CurrentIndex)
			{
				CurrentIndex = index;
				if (IndexChangedEvent != null)
				{
					IndexChangedEvent(this);
				}
			}
		}

		private IEnumerator Snap(float target)
		{
			float start = ScrollRect.horizontalNormalizedPosition;
			var timer = new Timer(snapTime, true);
			while (timer)
			{
				ScrollRect.horizontalNormalizedPosition = Easing.EaseOutQuad(start, target, timer.progress);
				yield return null;
			}
			ScrollRect.horizontalNormalizedPosition = target;
		}
	}
}

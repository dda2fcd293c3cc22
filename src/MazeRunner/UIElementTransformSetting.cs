/*
 * Positions and sizes this RectTransform by stretch mode. Horizontal, vertical or full stretch
 * snaps anchors to the parent's edges on those axes, ManualSize sets an explicit size, and
 * KeepPrefabSize leaves the rectangle as it is. It also adds, keeps or removes a LayoutElement
 * whose preferred size follows Data.Size. SetSize and AddLayoutElement are shortcuts that build
 * ManualSize data.
 */
using Sticky.Utils.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	[RequireComponent(typeof(RectTransform))]
	public class UIElementTransformSetting : MonoBehaviour , IUIElementSetting , IUIElementSetting<UIElementTransformSetting.Data>
	{
		public enum Mode
		{
			KeepPrefabSize,
			FullyStretch,
			StretchHorizontal,
			StretchVertical,
			ManualSize
		}
		
		[System.Serializable]
		public class Data
		{
			/// <summary>
			/// When true, StretchMode reports FullyStretch whatever mode holds.
			/// </summary>
			[SerializeField , DataTag("hidden")]
			private bool stretch = false;
			[SerializeField]
			private bool useLayoutElement = false;
			[SerializeField]
			private Mode mode = Mode.FullyStretch;
			[SerializeField]
			private Vector2 size = new Vector2(500 , 250);
			
			public Mode StretchMode
			{
				// The setter writes only mode, so it cannot undo a true stretch flag.
				get { return stretch == true ? Mode.FullyStretch : mode; }
				set { mode = value; }
			}
			
			public Vector2 Size
			{
				get { return size; }
				set { size = value; }
			}

			public bool UseLayoutElement
			{
				get { return useLayoutElement; }
				set { useLayoutElement = value; }
			}
		}
		
		[SerializeField]
		private string id = "transform";
		/// <summary>
		/// LayoutElement managed by this component; null when none is in use.
		/// </summary>
		private LayoutElement layoutElement;
		
		public string Id { get { return id; } }

		/// <summary>
		/// Freezes the current rendered size: switches to ManualSize at that size and adds a
		/// LayoutElement that prefers it.
		/// </summary>
		public void AddLayoutElement()
		{
			var t = GetComponent<RectTransform>();
			SetSize(new Vector2(t.rect.width, t.rect.height), true);
		}

		public void SetSize(Vector2 size, bool useLayoutElement = false)
		{
			SetData(new Data() { StretchMode = Mode.ManualSize, Size = size, UseLayoutElement = useLayoutElement});
		}

		public void SetData(Data data)
		{
			var transform = GetComponent<RectTransform>();
			
			// FullyStretch enters this block and the next, so anchors become 0..1 and offsets 0 on
			// both axes, filling the parent exactly.
			if (data.StretchMode == Mode.StretchHorizontal || data.StretchMode == Mode.FullyStretch)
			{
				transform.anchorMin = new Vector2(0 , transform.anchorMin.y);
				transform.anchorMax = new Vector2(1 , transform.anchorMax.y);
				transform.offsetMin = new Vector2(0 , transform.offsetMin.y);
				transform.offsetMax = new Vector2(0 , transform.offsetMax.y);
			}
			
			if (data.StretchMode == Mode.StretchVertical || data.StretchMode == Mode.FullyStretch)
			{
				transform.anchorMin = new Vector2(transform.anchorMin.x , 0);
				transform.anchorMax = new Vector2(transform.anchorMax.x , 1);
				transform.offsetMin = new Vector2(transform.offsetMin.x , 0);
				transform.offsetMax = new Vector2(transform.offsetMax.x , 0);
			}
			
			if (data.StretchMode == Mode.ManualSize)
			{
				// Sizes are set relative to the current anchors, which are left unchanged.
				transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, data.Size.x);
				transform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, data.Size.y);
			}

			// An existing LayoutElement is reused rather than duplicated; only one cached by this
			// component is ever destroyed.
			if (data.UseLayoutElement && layoutElement == null)
			{
				layoutElement = gameObject.GetComponent<LayoutElement>();
				if (layoutElement == null) { layoutElement = gameObject.AddComponent<LayoutElement>(); }
			}
			else if (!data.UseLayoutElement && layoutElement != null)
			{
				// Destroy is deferred, so the component remains until the end of the frame.
				Destroy(layoutElement);
				layoutElement = null;
			}

			// A kept LayoutElement prefers Data.Size even in stretch modes, where the default is
			// 500 by 250.
			if (layoutElement != null)
			{
				layoutElement.preferredWidth = data.Size.x;
				layoutElement.preferredHeight = data.Size.y;
			}
		}
	}
}

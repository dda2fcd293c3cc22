/*
 * Shows one sprite from a list on a UI Image, picked by the public float Frame, which is rounded
 * down to an index. It also runs in edit mode. Out-of-range frame values are clamped back into the
 * list, and the sprite is only reassigned when it changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	[ExecuteInEditMode]
	public class LegacySpriteAnimation : MonoBehaviour
	{
		protected void Update()
		{
			int num = Mathf.FloorToInt(this.Frame);
			if (num < 0 || this.Frames == null)
			{
				this.Frame = 0f;
				return;
			}
			if (num >= this.Frames.Length)
			{
				// Frame 3.7 with 3 sprites gives index 3, so Frame is clamped to 2 and sprite 2 is
				// shown. An empty list sets Frame to 0 and shows nothing.
				this.Frame = Mathf.Max(this.Frames.Length - 1, 0);
				if (this.Frames.Length == 0)
				{
					return;
				}
				num = this.Frames.Length - 1;
			}
			if (this.image == null)
			{
				// The Image is looked up lazily, so the component keeps working in edit mode
				// before any Awake has run.
				this.image = base.GetComponent<Image>();
			}
			if (this.image != null && this.Frames[num] != this.image.sprite)
			{
				this.image.sprite = this.Frames[num];
			}
		}

		public float Frame;

		[SerializeField]
		private Sprite[] Frames;

		private Image image;
	}
}

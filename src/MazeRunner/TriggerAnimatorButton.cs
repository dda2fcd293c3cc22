/*
 * Sets an animator trigger when a button is clicked, but only on the first click after the
 * component is enabled.
 */
using Sticky.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Mazerunner
{
	public class TriggerAnimatorButton : MonoBehaviour
	{
		protected void OnEnable()
		{
			this.button.onClick.AddListener(new UnityAction(this.OnClick));
		}

		protected void OnDisable()
		{
			this.button.onClick.RemoveListener(new UnityAction(this.OnClick));
		}

		private void OnClick()
		{
			// Removing the listener here ignores later clicks until OnEnable adds it again.
			this.button.onClick.RemoveListener(new UnityAction(this.OnClick));
			this.animator.SetTrigger(this.triggerName);
		}

		[SerializeField]
		private StickyButton button;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private string triggerName;
	}
}

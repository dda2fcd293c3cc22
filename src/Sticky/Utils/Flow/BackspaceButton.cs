/*
 * Removes the last character of an input field each time a button is clicked.
 */
using Sticky.Utils.Accessibility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sticky.Utils.Flow
{
	public class BackspaceButton : MonoBehaviour
	{
		protected void Start()
		{
			if (this.button != null)
			{
				this.button.onClick.AddListener(new UnityAction(this.OnClick));
			}
		}

		protected void OnDestroy()
		{
			if (this.button != null)
			{
				this.button.onClick.RemoveListener(new UnityAction(this.OnClick));
			}
		}

		private void OnClick()
		{
			// Empty text is left alone. "abc" becomes "ab".
			if (this.inputField != null && this.inputField.text.Length > 0)
			{
				this.inputField.text = this.inputField.text.Remove(this.inputField.text.Length - 1);
			}
		}

		[SerializeField]
		private Button button;

		[SerializeField]
		private InputField inputField;
	}
}

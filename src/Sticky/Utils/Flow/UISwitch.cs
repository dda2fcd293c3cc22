using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

namespace Sticky.Utils.Flow
{
	public class UISwitch : MonoBehaviour
	{
		public event Action<bool> OnChanged;
		
		public bool IsOn
		{
			get
			{
				return slider.normalizedValue > 0.5f;
			}
			
			set
			{
				// Remove delegate so we dont trigger anything while setting the value manually.
				slider.onValueChanged.RemoveListener(OnValueChanged);
				slider.normalizedValue = value ? 1 : 0;
				// Re-add delegate
				slider.onValueChanged.AddListener(OnValueChanged);
			}
		}
		
		[SerializeField]
		private Slider slider;
		private Options.AudioMode audioMode;
		
		protected virtual void Start()
		{
			if(slider != null)
			{
				slider.normalizedValue = IsOn ? 1 : 0;
				slider.onValueChanged.AddListener(OnValueChanged);
			}
		}
		
		protected virtual void OnDestroy()
		{
			if(slider != null)
			{
				slider.onValueChanged.RemoveListener(OnValueChanged);
			}
		}
		
		private void OnValueChanged(float value)
		{
			if(OnChanged != null)
			{
				OnChanged(value > 0.5f);
			}
			
			this.StopCoroutine("Animate");
			this.StartCoroutine("Animate");
		}
		
		private IEnumerator Animate()
		{
			// Give it a moment so we dont have to intrapolate from 1 to 0.99 (Slider uses 0-1 range but can be higher then 1)
			var t = new Timer(0.1f, true);
			while(t)
			{
				yield return null;
			}
			
			t = new Timer(0.2f, true);
			var start = slider.normalizedValue;
			var end = IsOn ? 1 : 0;
			
			while(t)
			{
				slider.onValueChanged.RemoveListener(OnValueChanged);
				slider.normalizedValue = Easing.EaseOutQuad(start, end, t.progress);
				slider.onValueChanged.AddListener(OnValueChanged);
				yield return null;
			}
			
			slider.onValueChanged.RemoveListener(OnValueChanged);
			slider.normalizedValue = end;
			slider.onValueChanged.AddListener(OnValueChanged);
		}
	}
}

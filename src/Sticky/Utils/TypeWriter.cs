/*
 * Types its text out one character at a time each time it is enabled, raising OnBegin before the
 * first character and OnFinish once the whole text shows.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils
{
	public class TypeWriter : MonoBehaviour
	{
		[SerializeField]
		private Text text;
		[SerializeField]
		private float secondsPerCharacter = 0.03f;

		public event Action OnBegin;
		public event Action OnFinish;

		protected void OnEnable()
		{
			StartCoroutine(TypeOut(text.text));
		}

		private IEnumerator TypeOut(string full)
		{
			if (OnBegin != null)
			{
				OnBegin();
			}
			for (int shown = 0; shown < full.Length; shown++)
			{
				text.text = full.Substring(0, shown);
				yield return new WaitForSeconds(secondsPerCharacter);
			}
			text.text = full;
			if (OnFinish != null)
			{
				OnFinish();
			}
		}
	}
}

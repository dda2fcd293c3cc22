/*
 * A bar whose fill image shows a progress from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils
{
	public class ProgressBar : MonoBehaviour
	{
		[SerializeField]
		private Image fill;

		public float Progress
		{
			get { return fill.fillAmount; }
			set { fill.fillAmount = value; }
		}
	}
}

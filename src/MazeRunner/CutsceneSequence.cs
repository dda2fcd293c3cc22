/*
 * A cutscene prefab: the timed elements it plays, listed by kind, and how long it stays after it
 * ends so that its components (a cutscene camera) can fade out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MazeRunner
{
	public class CutsceneSequence : MonoBehaviour
	{
		[SerializeField]
		private AudioCutsceneElement[] audioElements = new AudioCutsceneElement[0];

		[SerializeField]
		private EventCutsceneElement[] eventElements = new EventCutsceneElement[0];

		[SerializeField]
		private FadeCutsceneElement[] fadeElements = new FadeCutsceneElement[0];

		[SerializeField]
		private DisableGameCutsceneElement[] disableGameElements = new DisableGameCutsceneElement[0];

		[SerializeField]
		private float outroTime = 1f;

		public float OutroTime
		{
			get { return outroTime; }
		}

		public IEnumerable<ICutsceneElement> Elements
		{
			get
			{
				foreach (var element in audioElements)
				{
					yield return element;
				}
				foreach (var element in eventElements)
				{
					yield return element;
				}
				foreach (var element in fadeElements)
				{
					yield return element;
				}
				foreach (var element in disableGameElements)
				{
					yield return element;
				}
			}
		}
	}
}

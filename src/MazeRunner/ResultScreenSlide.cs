/*
 * One panel of the result screen, played in turn by the ResultScreenController: Initialize sets it up
 * and RunDisplayRoutine plays it, then DisplayEnd leaves it showing its final values. While the
 * panel's playback animation (its fade-in) plays, Animating is true.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public abstract class ResultScreenSlide : MonoBehaviour
	{
		[SerializeField] private Animation playbackAnimation;

		protected GlobalEvents globalEvents;

		protected bool Animating { get; private set; }

		protected virtual void Awake()
		{
			globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
		}

		public void Initialize()
		{
			OnInitialize();
		}

		public abstract void OnInitialize();

		public IEnumerator RunDisplayRoutine()
		{
			StartCoroutine(WaitForPlaybackAnimation());
			yield return StartCoroutine(DoDisplayRoutine());
			DisplayEnd();
		}

		protected abstract IEnumerator DoDisplayRoutine();

		protected abstract void DisplayEnd();

		protected IEnumerator WaitForPlaybackAnimation()
		{
			Animating = true;
			while (playbackAnimation != null && playbackAnimation.isPlaying)
			{
				yield return null;
			}
			Animating = false;
		}
	}
}

/*
 * Plays cutscenes. A cutscene prefab, named by its Resources path, is made at the holder's place and
 * its elements are started and then updated every frame with GlobalEvents, the cutscene's transform
 * and the time since it began, until the last element's end time has been reached. Then its
 * components are told to disable, its elements are disposed, it is announced as ended and it is
 * destroyed after its outro time. The returned coroutine ends with the cutscene.
 */
using System.Collections;
using System.Collections.Generic;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class CutsceneRunnerService : IService
	{
		private readonly CoroutineService coroutineService;
		private readonly List<CutsceneSequence> running = new List<CutsceneSequence>();

		public CutsceneRunnerService(CoroutineService coroutineService)
		{
			this.coroutineService = coroutineService;
		}

		public bool IsAnyCutsceneRunning()
		{
			return running.Count > 0;
		}

		public bool IsCutsceneRunning(string name)
		{
			return running.Exists(cutscene => cutscene.name == name);
		}

		public Coroutine RunCutscene(string name, Transform holder)
		{
			var cutscene = Resources.Load<CutsceneSequence>(name);
			if (cutscene == null)
			{
				Debug.LogError("[CutsceneRunnerService] No cutscene found at: " + name);
				return null;
			}
			return RunCutscene(cutscene, holder);
		}

		public Coroutine RunCutscene(CutsceneSequence cutscene, Transform holder)
		{
			return coroutineService.StartCoroutine(Play(cutscene, holder), this);
		}

		private IEnumerator Play(CutsceneSequence cutscene, Transform holder)
		{
			var globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
			var instance = Object.Instantiate(cutscene, holder.position, holder.rotation);
			var elements = instance.Elements.ToArray();
			float endTime = 0f;
			foreach (var element in elements)
			{
				endTime = Mathf.Max(endTime, element.EndTime);
				element.Start();
			}
			running.Add(cutscene);
			globalEvents.Invoke(new CutsceneEvent(cutscene, true));

			float time = 0f;
			while (true)
			{
				foreach (var element in elements)
				{
					element.Update(globalEvents, instance.transform, time);
				}
				if (time >= endTime)
				{
					break;
				}
				yield return null;
				time += Time.deltaTime;
			}

			foreach (var component in instance.GetComponentsInChildren<ICutsceneComponent>())
			{
				component.Disable();
			}
			foreach (var element in elements)
			{
				element.Dispose();
			}
			running.Remove(cutscene);
			globalEvents.Invoke(new CutsceneEvent(cutscene, false));
			Object.Destroy(instance.gameObject, instance.OutroTime);
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using Objectives;
using Sticky.Utils.Services;
using Sticky.Utils;
using UnityEngine;

namespace MazeRunner.ResultScreen
{
	public class ObjectiveProgressionDisplay : ResultScreenSlide
	{
		[SerializeField] private bool autoInitialize;
		[SerializeField] private UIElement[] objectiveElements;
		[SerializeField] private AnimationClip objectiveDisplayIn;
		[SerializeField] private AnimationClip objectiveDisplayOut;

		private StageService stageService;
		private ObjectiveProgressionHistoryService historyService;
		private List<ObjectiveProgressionHistoryService.ObjectiveStateProgress> progresList;

		private int objectIdxToCheck;
		private int numAnimationsRunning;
		private int numAnimationsDone;
		private bool showCompleted;

		private readonly int numObjectiveHolders = 3;

		protected override void Awake()
		{
			historyService = Sticky.Utils.Services.ServiceLocator.Instance.Get<ObjectiveProgressionHistoryService>();
			stageService = Sticky.Utils.Services.ServiceLocator.Instance.Get<StageService>();
			showCompleted = true;
			base.Awake();
		}
		
		protected void Start()
		{
			if (autoInitialize)
			{
				OnInitialize();
			}
		}
		
		public override void OnInitialize()
		{
			if (showCompleted)
			{
				SetupObjectives(true);
				if (numAnimationsRunning == 0)
				{
					SetupObjectives(false);
				}
			}
			else
			{
				SetupObjectives(false);
			}
		}

		private void SetupObjectives(bool showCompleted)
		{
			objectIdxToCheck = 0;
			
			this.showCompleted = showCompleted;
			
			IEnumerable<ObjectiveProgressionHistoryService.ObjectiveStateProgress> progressList = historyService.ObjectiveProgressions;
			
			progresList = new List<ObjectiveProgressionHistoryService.ObjectiveStateProgress>();
			
			foreach (ObjectiveProgressionHistoryService.ObjectiveStateProgress prog in progressList)
			{
				if (prog.StageIndex == stageService.StageAtStart)
				{
					if ((prog.Objective.Completed && showCompleted) || (!prog.Objective.Completed && !showCompleted))
					{
						progresList.Add(prog);
					}
				}
			}
			
			// Sort by type first, then their progress
			progresList.Sort(
				(objA, objB) =>
				{
					int isDailyResult = objA.Objective.SaveData.Custom.GetBool("isDaily", false).CompareTo(objB.Objective.SaveData.Custom.GetBool("isDaily", false));
					int sortValue = isDailyResult != 0 ? isDailyResult : objA.Objective.Progress.CompareTo(objB.Objective.Progress);
					return -sortValue;
				}
			);
			
			int toDisplay = Mathf.Min(objectiveElements.Length, progresList.Count);
			for (int i = 0; i < toDisplay; i++)
			{
				objectiveElements[i].gameObject.SetActive(true);
				ObjectiveProgressionHistoryService.ObjectiveStateProgress nextFirst = progresList[i];
				ObjectiveComponentSetting setting = objectiveElements[i].Get<ObjectiveComponentSetting>();
				ObjectiveParentSetting parentSetting = objectiveElements[i].Get<ObjectiveParentSetting>();
				
				setting.SetObjective(nextFirst.StartState, true);
				parentSetting.SetData(nextFirst.StartState);
			}

			for (int i = 0; i < objectiveElements.Length; i++)
			{
				objectiveElements[i].gameObject.SetActive(i < toDisplay);
			}

			numAnimationsDone = 0;
			numAnimationsRunning = toDisplay;
		}
		
		protected override IEnumerator DoDisplayRoutine()
		{
			StartCoroutine(StartObjectiveAnimations(false));
			while (numAnimationsDone != numAnimationsRunning)
			{
				yield return null;
			}

			if (showCompleted)
			{
				showCompleted = false;
				Initialize();

				for (int i = 0; i < objectiveElements.Length; i++)
				{
					objectiveElements[i].gameObject.transform.localPosition = Vector3.zero;
				}

				StartCoroutine(WaitForPlaybackAnimation());
				StartCoroutine(StartObjectiveAnimations(false));
			}
		}

		private IEnumerator StartObjectiveAnimations(bool animateIn)
		{
			// The most the holder can display in given time animation time.
			int toDisplay = Mathf.Min(objectiveElements.Length, progresList.Count);

			// Cache the first N valid objective statuses since processing would empty the list before playback
			List<ObjectiveProgressionHistoryService.ObjectiveStateProgress> cached = new List<ObjectiveProgressionHistoryService.ObjectiveStateProgress>();
			for (int i = 0; i < toDisplay; i++)
			{
				cached.Add(progresList[0]);
				progresList.RemoveAt(0);
			}
			
			Timer t = new Timer(0.5f);
			while (t) { yield return null; }
			
			for (int i = 0; i < cached.Count; i++)
			{
				ObjectiveComponentSetting setting = objectiveElements[i].Get<ObjectiveComponentSetting>();
				ObjectiveParentSetting parentSetting = objectiveElements[i].Get<ObjectiveParentSetting>();
				
				StartCoroutine(AnimateProgress(objectiveElements[i].gameObject, setting, parentSetting, cached[i], i, animateIn));
			
				t = new Timer(0.3f);
				while (t) { yield return null; }
			}
		}
		
		private IEnumerator AnimateProgress(GameObject displayObject, ObjectiveComponentSetting setting, ObjectiveParentSetting parentSetting, ObjectiveProgressionHistoryService.ObjectiveStateProgress progressToShow, int objectiveHolderIdx, bool doAnimateIn)
		{
			while (progressToShow != null)
			{
				// Set information so it's at the expected starting point
				setting.SetObjective(progressToShow.StartState, true);
				parentSetting.SetData(progressToShow.StartState);

				if (doAnimateIn)
				{
					yield return StartCoroutine(PlayAnimation(displayObject, objectiveDisplayIn));
				}

				// Animate the progress of the objective, was already pre-determined to have progress, so no check needed
				yield return setting.AnimateProgress(progressToShow.StartState, progressToShow.EndState);
				
				// Display the next objective after 1s
				Timer t = new Timer(1.0f);
				while (t) { yield return null; }

				// Block until it is this holder's turn to process next achievement to keep them kind of synchronous
				// (more natural to see empty holders getting filled with new achievements and sink back down)
				while (objectiveHolderIdx != objectIdxToCheck)
				{
					yield return null;
				}
				objectIdxToCheck = (objectIdxToCheck + 1) % numObjectiveHolders;
				
				// Next progress isn't available, so need to see if animation should actually play
				ObjectiveProgressionHistoryService.ObjectiveStateProgress nextObjStateProgress = null;
				
				if (progresList.Count > 0)
				{
					nextObjStateProgress = progresList[0];
					progresList.RemoveAt(0);
				}
				
				// Animate out only in case of available next progress or current is last but it has been completed
				if (nextObjStateProgress != null || progressToShow.Objective.Completed)
				{
					yield return StartCoroutine(PlayAnimation(displayObject, objectiveDisplayOut));

					// Always animate next in
					doAnimateIn = true;
				}
				
				// Process next progress (or (probably) terminate the loop)
				progressToShow = nextObjStateProgress;
			}

			numAnimationsDone += 1;
		}
		
		private IEnumerator PlayAnimation(GameObject go, AnimationClip clip)
		{		
			Animation anim = go.GetComponent<Animation>();
			
			AnimationState state = anim[clip.name];
			
			// Ensure the clip is playing
			state.enabled = true;
			state.normalizedTime = 0.0f;
			state.wrapMode = WrapMode.ClampForever;
				
			// Temporarily blend in
			anim.CrossFade(clip.name, 0);
				
			// Wait until the animation completes
			while (anim.IsPlaying(state.clip.name) && state.normalizedTime < 1.0f)
			{
				yield return null;
			}
			
			anim.Stop();
		}

		protected override void DisplayEnd()
		{
			OnInitialize();
		}
	}
}

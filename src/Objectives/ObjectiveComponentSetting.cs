/*
 * Drives an objective row from an ObjectiveState: toggles the complete and not-complete objects,
 * builds the description with its variables, sets the reward, and keeps the progress bar in step
 * through a coroutine until the objective completes. AnimateProgress plays a timed fill from one
 * state to another, applies the final state, waits for any completion clip and raises
 * OnAnimationFinished. Awake must run first, since the libraries and GlobalEvents are fetched
 * there, and the GameObject must be active for the coroutines to start.
 */
using UnityEngine;
using Sticky.Utils;
using System.Collections;
using Sticky.Utils.Affected;
using Store;
using System.Collections.Generic;
using Sticky.Utils.Services;
using Sticky.Utils.Localization;
using System;
using System.Linq;
using MazeRunner;

namespace Objectives
{
    public class ObjectiveComponentSetting : MonoBehaviour, IUIElementSetting, IUIElementSetting<ObjectiveState>
    {
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event System.Action<ObjectiveState> OnAnimationFinished = (a) => { };

        [SerializeField]
        private LocalizedText description;

        [SerializeField]
        private UIElement rewardElement;

        [SerializeField]
        private UIElement progressBarElement;

        [SerializeField]
        private GameObject activeWhenNotComplete;

        [SerializeField]
        private GameObject activeWhenComplete;

        [SerializeField]
        private Color countColor;

        private GlobalEvents globalEvents;
        private CommodityQuantityField rewardQuantityField;
        private UIElementProgressSetting progressSetting;
        private Coroutine progressRoutine;


        private ObjectiveDescriptionLibrary descriptionLibrary;
        private ObjectiveParameterDescriptionLibrary obstacleLibrary;
        private CommodityDescriptionLibrary commodityLibrary;
        private CommoditySpriteLibrary spriteLibrary;

        [SerializeField]
        private GameObject dailyTextElement;

        /// <summary>
        /// Fetched from rewardElement on first use and cached; ProgressSetting below follows the
        /// same pattern.
        /// </summary>
        private CommodityQuantityField RewardQuantityField
        {
            get
            {
                if (rewardQuantityField == null)
                {
                    rewardQuantityField = rewardElement.Get<CommodityQuantityField>();
                }
                return rewardQuantityField;
            }
        }

        private UIElementProgressSetting ProgressSetting
        {
            get
            {
                if (progressSetting == null)
                {
                    progressSetting = progressBarElement.Get<UIElementProgressSetting>();
                }
                return progressSetting;
            }
        }

        public void SetData(ObjectiveState data)
        {
            SetObjective(data);
        }

        public string Id { get { return "objectivesetting"; } }

        protected void Awake()
        {
            descriptionLibrary = ServiceLocator.Instance.Get<ObjectiveDescriptionLibrary>();
            obstacleLibrary = ServiceLocator.Instance.Get<ObjectiveParameterDescriptionLibrary>();
            commodityLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
            spriteLibrary = ServiceLocator.Instance.Get<CommoditySpriteLibrary>();

            globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
        }

        public void SetObjective(ObjectiveState objective, bool autoUpdate = true)
        {
            // Coroutines cannot start on an inactive GameObject, so this only warns and carries
            // on; the progress loop below will not run.
            if (!gameObject.activeSelf)
            {
                Debug.LogWarning("SetObjective on objectiveComponentSettings that is inactive, will fail! Coroutine will not start!");
            }

            activeWhenComplete.SetActive(objective.Completed);
            activeWhenNotComplete.SetActive(!objective.Completed);

            // The completion sound plays on every call with a completed state, including the final
            // SetObjective at the end of an animation.
            if (objective.Completed)
            {
                globalEvents.Invoke(new UIAudioEvent(UIAudioType.ObjectiveCompleted));
            }

            SetStory(objective, description);

            RewardQuantityField.SetData(objective.Reward);

            // An earlier polling loop is stopped first so it cannot keep writing to the bar after
            // the state changes.
            if (progressRoutine != null)
            {
                StopCoroutine(progressRoutine);
                progressRoutine = null;
            }

            // AnimateProgress passes false so no polling loop competes with the bar it is
            // animating.
            if (autoUpdate)
            {
                progressRoutine = StartCoroutine(SetProgress(objective));
            }
        }

        /// <summary>
        /// Re-reads Progress every frame while the objective is incomplete, so it follows a state
        /// object changed elsewhere, then pins the bar at 1 once Completed turns true.
        /// </summary>
        private IEnumerator SetProgress(ObjectiveState objective)
        {
            while (!objective.Completed)
            {
                ProgressSetting.SetProgress(objective.Progress);
                yield return null;
            }
            ProgressSetting.SetProgress(1);
        }

        private void SetStory(ObjectiveState objective, LocalizedText textField)
        {
            // With no identifier, or no description found below, the text field keeps its previous
            // content.
            if (string.IsNullOrEmpty(objective.Identifier)) return;

            string count = objective.TotalValue.ToString("n0");
            string coloredCount = count;

            // A fully transparent countColor turns colouring off; otherwise the formatted count,
            // e.g. "1,500", is wrapped in a rich-text colour tag built from the colour's RGBA hex
            // string.
            if (countColor.a > 0)
            {
                string hexColor = countColor.ToHexStringRGBA();
                coloredCount = string.Format("<color=#{0}>{1}</color>", hexColor, count);
            }

            var value = new UnlocalizedStringItem(coloredCount);

            var desc = descriptionLibrary.GetObjectiveDescription(objective.Identifier, objective.IsSingleRun);
            if (desc == null) return;
            textField.UpdateText(desc);
            textField.SetVariable("value", value);

            // Only an exact DetectableObstacle.Type name sets the obstacle variable, the same rule
            // ObjectiveComponent uses.
            string variableData = objective.CustomData.GetString("obstacle", string.Empty);
            if (Enum.GetNames(typeof(DetectableObstacle.Type)).Contains(variableData))
            {
                var obstacleValue = (DetectableObstacle.Type)System.Enum.Parse(typeof(DetectableObstacle.Type), variableData);
                var obstacleDesc = obstacleLibrary.GetObstacleDescription(obstacleValue);
                if (obstacleDesc != null)
                    textField.SetVariable("obstacle", obstacleDesc);
            }

            variableData = objective.CustomData.GetString("outfit", string.Empty);
            if (variableData != string.Empty)
            {
                var outfitDesc = commodityLibrary.GetCommodityName(new CommodityType(variableData));
                textField.SetVariable("outfit", outfitDesc);
            }

            variableData = objective.CustomData.GetString("ability", string.Empty);
            if (variableData != string.Empty)
            {
                var abilityDesc = commodityLibrary.GetCommodityName(new CommodityType(variableData));
                textField.SetVariable("ability", abilityDesc);
            }

            variableData = objective.CustomData.GetString("character", string.Empty);
            if (variableData != string.Empty)
            {
                var characterDesc = commodityLibrary.GetCommodityName(new CommodityType(variableData));
                textField.SetVariable("character", characterDesc);
            }

            // A commodity key inserts the commodity's sprite inline, scaled by the sprite
            // library's value for it, instead of a text name.
            variableData = objective.CustomData.GetString("commodity", string.Empty);
            if (variableData != string.Empty)
            {
                var commoditySprite = spriteLibrary.GetSprite(variableData);
                var commoditySpriteScale = spriteLibrary.GetSpriteScale(variableData);
                textField.SetImageVariable("commodity", commoditySprite, 3, commoditySpriteScale);
            }

            // The daily marker is optional and shows only when CustomData has isDaily set to true.
            if (dailyTextElement != null)
            {
                dailyTextElement.SetActive(objective.CustomData.GetBool("isDaily", false));
            }
        }

        /// <summary>
        /// The started coroutine is returned so a caller's coroutine can yield on it and wait for
        /// the whole animation.
        /// </summary>
        public YieldInstruction AnimateProgress(ObjectiveState startState, ObjectiveState endState)
        {
            return StartCoroutine(DoAnimateProgress(startState, endState));
        }

        private IEnumerator DoAnimateProgress(ObjectiveState startState, ObjectiveState endState)
        {
            SetObjective(startState, false);

            const float minDuration = 0.5f;
            const float maxDuration = 1.5f;

            // Duration grows with the progress gained: going from 0.2 to 0.6 gives Lerp(0.5, 1.5,
            // 0.4) = 0.9 s, and because Lerp clamps, a gain of 1 or more takes 1.5 s and no gain
            // takes 0.5 s.
            float fracDuration = endState.Progress - startState.Progress;
            float duration = Mathf.Lerp(minDuration, maxDuration, fracDuration);

            Timer t = new Timer(duration, true);

            globalEvents.Invoke(new UIAudioEvent(UIAudioType.ProgressCounterStart, t.duration));

            // Runs once per frame while the timer converts to true; the ease-out curve moves the
            // bar quickly at first and slowly near the end.
            while (t)
            {
                float frac = Easing.EaseOutCubic(0, 1, t.progress);
                float prog = Mathf.Lerp(startState.Progress, endState.Progress, frac);
                ProgressSetting.SetProgress(prog);

                yield return null;
            }

            // Applying endState with autoUpdate on starts the polling loop again, which takes over
            // the bar after the animation.
            SetObjective(endState);

            if (endState.Completed)
            {
                // The completion clip is restarted from its first frame at normal speed;
                // ClampForever holds the last frame, and the loop waits until the clip stops or
                // its normalizedTime reaches 1.
                var anim = activeWhenComplete.GetComponentInChildren<Animation>();
                if (anim != null)
                {
                    string clipName = anim.clip.name;
                    anim[clipName].enabled = true;
                    anim[clipName].normalizedTime = 0;
                    anim[clipName].normalizedSpeed = 1;
                    anim[clipName].weight = 1;
                    anim[clipName].wrapMode = WrapMode.ClampForever;

                    while (anim.IsPlaying(clipName) && anim[clipName].normalizedTime < 1f)
                    {
                        yield return null;
                    }
                }
            }
            // Raised with the end state after the fill and any completion clip, whether or not the
            // objective completed.
            OnAnimationFinished(endState);
        }
    }
}

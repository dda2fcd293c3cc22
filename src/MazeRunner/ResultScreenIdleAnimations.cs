/*
 * Makes every party character shown under this object cross-fade into an idle clip, happy if the
 * stage service reports progress in the last run and sad otherwise. On enable it finds the child
 * PartyCharacterDisplay, applies the clip to characters already spawned, then subscribes so later
 * spawns get the same clip; disable unsubscribes.
 */
using UnityEngine;

namespace MazeRunner
{
    public class ResultScreenIdleAnimations : MonoBehaviour {

        [SerializeField]
        private AnimationClip happyClip;

        [SerializeField]
        private AnimationClip sadClip;

        private StageService stageService;

        private StageService CachedStageService
        {
            get {
                return stageService ?? (stageService = Sticky.Utils.Services.ServiceLocator.Instance.Get<StageService>());
            }
        }

        private PartyCharacterDisplay partyCharacterDisplay; 

        void OnEnable()
        {
            partyCharacterDisplay = gameObject.GetComponentInChildren<PartyCharacterDisplay>();
            foreach(GameObject graphic in partyCharacterDisplay.SpawnedGraphics) {
                HandleOnCharacterSpawned(graphic);
            }
            partyCharacterDisplay.OnCharacterSpawned += HandleOnCharacterSpawned;
        }

        void OnDisable()
        {
            partyCharacterDisplay.OnCharacterSpawned -= HandleOnCharacterSpawned;
        }

        void HandleOnCharacterSpawned (GameObject graphic)
        {
            Animation anim = graphic.GetComponentInChildren<Animation>();
            AnimationClip relevantClip = GetRelevantClip();
            // The clip is registered under its own name only when missing, so repeated enables or
            // spawns reuse it, and CrossFade blends into it over half a second.
            if (anim.GetClip(relevantClip.name) == null) {
                anim.AddClip(relevantClip, relevantClip.name);
            }
            anim.CrossFade(relevantClip.name, 0.5f);
        }
       
        private AnimationClip GetRelevantClip()
        {
            return CachedStageService.ProgressedLastRun ? happyClip : sadClip;
        }
    }
}

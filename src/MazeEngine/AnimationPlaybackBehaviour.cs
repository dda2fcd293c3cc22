/*
 * Plays the animation clips under this object when the player comes in range, timed so they end
 * with the behaviour. Awake maps each child Animation to its optional AnimationProperties and
 * builds a list of clip names. OnPlayerInRange uses both to find the longest clip duration and
 * starts PlayRoutine. PlayRoutine jumps every matching clip to the progress from
 * CalculateBehaviourProgress, sets them playing, waits out the remainder and calls OnDone. OnReset
 * rewinds the same clips and holds them on their first frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MazeEngine
{
public class AnimationPlaybackBehaviour : PlayerTimedBehaviour
{
    /***********************************/
    #region Private Fields

    [SerializeField]
    private List<AnimationClip> overrideTargets = new List<AnimationClip>();

    /// <summary>
    /// When true, only the names of overrideTargets are played; otherwise Awake collects every clip
    /// state on every child Animation.
    /// </summary>
    [SerializeField]
    private bool useOverrideTargets;

    /// <summary>
    /// A value is null for an Animation without an AnimationProperties component; the code then
    /// uses the clip's own length and a speed of 1.
    /// </summary>
    private Dictionary<Animation, AnimationProperties> anims = null;

    private List<string> animationClipNames = null;

    #endregion

    /***********************************/
    #region Engine Overrides

    protected void Awake()
    {
        anims = new Dictionary<Animation, AnimationProperties>();
        var animations = GetComponentsInChildren<Animation>();
        foreach (var a in animations)
        {
            var properties = a.GetComponent<AnimationProperties>();
            anims.Add(a, properties);
        }

        animationClipNames = new List<string>();
        if (useOverrideTargets)
        {
            foreach (var clip in overrideTargets)
            {
                animationClipNames.Add(clip.name);
            }
        }
        else
        {
            foreach (var a in animations)
            {
                foreach (AnimationState clip in a)
                {
                    animationClipNames.Add(clip.name);
                }
            }
        }
    }

    #endregion

    /***********************************/
    #region PlayerTimedBehaviour Members

    protected override void OnPlayerInRange(float remainingETAFrac)
    {
        float totalAnimationTime = 0;
        foreach (var s in animationClipNames)
        {
            foreach (var anim in anims.Keys)
            {
                // The indexer returns null for a name this Animation lacks, since the names are
                // collected across all children.
                var state = anim[s];
                if (state != null)
                {
                    var props = anims.ContainsKey(anim) ? anims[anim] : null;

                    // The total is the longest single duration, not a sum: clips of 2 s and 3.5 s
                    // give 3.5 s.
                    float animTime = props == null ? state.clip.length : props.GetDuration(state.name);
                    totalAnimationTime = Mathf.Max(totalAnimationTime, animTime);
                }
            }
        }
    
        StartCoroutine(PlayRoutine(remainingETAFrac, totalAnimationTime));
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (animationClipNames != null)
        {
            foreach (var s in animationClipNames)
            {
                foreach (var anim in anims.Keys)
                {
                    var state = anim[s];
                    if (state != null)
                    {
                        // Speed 0 with normalizedTime 0 keeps each clip enabled but frozen on its
                        // first frame until PlayRoutine restarts it.
                        state.normalizedTime = 0f;
                        state.speed = 0;
                        state.weight = 1f;
                        state.enabled = true;
                    }
                }
            }
        }
    }

    #endregion

    /***********************************/
    #region Private

    private IEnumerator PlayRoutine(float remainingETAFrac, float totalAnimationTime)
    {
        float startProgress = CalculateBehaviourProgress(remainingETAFrac, totalAnimationTime);
        // A 4 s total with a startProgress of 0.25 leaves 3 s to wait before OnDone.
        float timeTillAnimationEnd = totalAnimationTime * (1 - startProgress);

        foreach (var s in animationClipNames)
        {
            foreach (var anim in anims.Keys)
            {
                var state = anim[s];

                if (state != null)
                {
                    var props = anims.ContainsKey(anim) ? anims[anim] : null;

                    state.normalizedTime = startProgress;
                    state.speed = props == null ? 1f : props.GetBaseSpeed(state.name);
                    state.weight = 1f;
                    state.enabled = true;
                }
            }
        }

        yield return new WaitForSeconds(timeTillAnimationEnd);

        OnDone();
    }

    #endregion
}
}

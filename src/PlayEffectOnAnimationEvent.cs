/*
 * Plays the assigned particle system each time the private PlayEffect method is invoked by name.
 */
using UnityEngine;

public class PlayEffectOnAnimationEvent : MonoBehaviour {
    [SerializeField]
    private ParticleSystem effect;

    void PlayEffect() {
        effect.Play();
    }
}

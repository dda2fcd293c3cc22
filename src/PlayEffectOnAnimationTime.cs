/*
 * Each frame, runs the particle system while the clip's state is at or past the set normalized
 * time and has weight, and stops it otherwise.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PlayEffectOnAnimationTime : MonoBehaviour
{
  [SerializeField]
  private Animation animationComponent;
  [SerializeField]
  private AnimationClip clip;
  [SerializeField]
  private float normalizedTime;
  [FormerlySerializedAs( "particleSystem" )]
  [SerializeField]
  private ParticleSystem particleSystemComponent;

  private AnimationState state;

  private void Start()
  {
    state = animationComponent[clip.name];
  }

  private void Update()
  {
    if( state.normalizedTime >= normalizedTime && state.weight > 0 )
    {
      // Calling Play only when the system is not already playing keeps the effect from restarting
      // every frame.
      if( !particleSystemComponent.isPlaying )
      {
        particleSystemComponent.Play();
      }
    }
    else
    {
      particleSystemComponent.Stop();
    }
  }
}

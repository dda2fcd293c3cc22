/*
 * When the runner enters, restarts the configured clip from its beginning at the base speed given
 * by an AnimationProperties component under the Animation, or at speed 1 if there is none. Reset
 * rewinds every state to time zero, at speed zero but fully weighted and enabled.
 */
using MazeEngine;
using MazeRunner;
using UnityEngine;

public class PlayAnimationTrigger : PlayerTrigger, IObstacleResettable
{
  [SerializeField]
  private Animation anim;
  [SerializeField]
  private AnimationClip animClip;

  private AnimationProperties animationProperties;

  public void Reset()
  {
    if( anim == null )
    {
      return;
    }
    // Speed zero holds each state on its first frame rather than stopping it.
    foreach( AnimationState state in anim )
    {
      state.normalizedTime = 0f;
      state.speed = 0f;
      state.weight = 1f;
      state.enabled = true;
    }
  }

  protected void Awake()
  {
    animationProperties = ( anim != null ) ? anim.GetComponentInChildren<AnimationProperties>() : null;
  }

  protected override void OnRunnerEnter( Collider runner )
  {
    if( anim != null && animClip != null )
    {
      AnimationState animState = anim[animClip.name];
      animState.normalizedTime = 0f;
      animState.speed = ( animationProperties == null ) ? 1f : animationProperties.GetBaseSpeed( animState.name );
      animState.weight = 1f;
      animState.enabled = true;

      anim.Play( animClip.name );
    }
    else
    {
      Debug.LogWarning( string.Format( "Mission Animation or AnimationClip on GameObject '{0}'!", gameObject.name ), gameObject );
    }
  }
}

/*
 * Applies a named animation override for one character state from Start onward and removes that
 * state's override when this object is destroyed.
 */
using MazeMovement;
using Sticky.Utils.Services;
using UnityEngine;

public class OverrideRunnerAnim : MonoBehaviour
{
  [SerializeField]
  private string animOverrideName;
  [SerializeField]
  private CharacterState inState;

  private AnimationOverrideService animOverrideService;

  protected void Awake() 
  {
    animOverrideService = ServiceLocator.Instance.Get<AnimationOverrideService>();
  }

  protected void Start() 
  {
    animOverrideService.OverrideAnim( inState, animOverrideName );
  }

  protected void OnDestroy() 
  {
    animOverrideService.RemoveOverride( inState );
  }
}

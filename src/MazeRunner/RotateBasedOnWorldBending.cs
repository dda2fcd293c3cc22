/*
 * While a world bending animation plays, turns this object about the world up axis so the curve's
 * angle is spread over the time the runner needs to cover its distance.
 */
using MazeEngine;
using UnityEngine;

namespace MazeRunner
{
  public class RotateBasedOnWorldBending : MonoBehaviour
  {
    private Transform trans;
    private WorldBendingService worldBending;
    private GameService gameService;

    protected void Awake() 
    {
      trans = transform;
      worldBending = Sticky.Utils.Services.ServiceLocator.Instance.Get<WorldBendingService>();
      gameService = Sticky.Utils.Services.ServiceLocator.Instance.Get<GameService>();
    }

    protected void Update()
    {
      if( worldBending.CurrentAnimation == null ) return;

      float animTime = worldBending.CurrentAnimationTime;

      Vector2 currentAnimationOffset = worldBending.CurrentAnimation.GetOffset( animTime );
      float animationDistance = worldBending.CurrentAnimation.GetDistance( animTime );

      // The angle lies between the sideways offset and the forward distance; e.g. offset x 10 over
      // distance 10 gives 45°.
      float rawTransformAngle = Mathf.Atan2( currentAnimationOffset.x, animationDistance ) * Mathf.Rad2Deg;

      float playerSpeed = gameService.mazeUpdater.CurrentPlayerSpeedWithoutSprint;
      float timeToRunDistance = animationDistance / playerSpeed;
      // At speed 5 that distance takes 2 s, so the rate is -22.5° per second, with the sign
      // negated.
      float rotationSpeed = -( rawTransformAngle / timeToRunDistance );

      trans.RotateAround( trans.position, Vector3.up, ( rotationSpeed * Time.deltaTime ) );
    }
  }
}

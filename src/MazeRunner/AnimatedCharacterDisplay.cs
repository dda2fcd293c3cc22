/*
 * Shows a character that plays its serialized clip (default "Idle") once the graphics container is
 * set up, starting from a random point in the clip.
 */
using UnityEngine;

namespace MazeRunner {

  public class AnimatedCharacterDisplay : CharacterDisplay{

    public string AnimationName {
      get { return animationName; }
    }
    [SerializeField]
    private string animationName = "Idle";

    protected override void SetupGraphicsContainer() {
      base.SetupGraphicsContainer();
      PlayAnimation(animationName);
    }

    protected void PlayAnimation(string anim) {
      PlayAnimation(anim, Random.value, 1f);
    }

    protected void PlayAnimation(string anim, float startTime, float speed) {
      Animation animation = graphicContainer.GetComponentInChildren<Animation>();

      // A missing Animation component or clip is skipped silently.
      if (animation != null && animation.GetClip(anim) != null ) {
        animation.Play(anim, PlayMode.StopAll);
        animation[anim].normalizedTime = startTime;
        animation[anim].speed = speed;
        // Sample applies the chosen pose at once, not on the next update.
        animation.Sample();
      }

    }
  }

}

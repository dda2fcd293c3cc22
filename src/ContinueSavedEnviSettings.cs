/*
 * When the player's own GameObject enters this trigger, asks the theme graphic service to continue
 * from its remembered environment system, passing the serialized override time.
 */
using MazeRunner;
using MazeRuntime;
using Player;
using UnityEngine;

public class ContinueSavedEnviSettings : MonoBehaviour
{
  [SerializeField]
  private PlayerService playerService;
  [SerializeField]
  private float continueThemeOverrideTime = 1f;

  protected void Awake()
  {
    this.playerService = Sticky.Utils.Services.ServiceLocator.Instance.Get<PlayerService>();
  }

  protected void OnTriggerEnter(Collider c)
  {
    // Other colliders are ignored; only the exact player GameObject counts.
    if ((UnityEngine.Object) playerService.PlayerGameObject != (UnityEngine.Object) c.gameObject)
      return;
    ThemeGraphicService themeGraphicService = Sticky.Utils.Services.ServiceLocator.Instance.Get<ThemeGraphicService>();
    themeGraphicService.ContinueFromRemeberedEnviSystem(continueThemeOverrideTime);
  }
}

/*
 * Each time this component is enabled while the game service reports it is running, destroys the
 * assigned element; otherwise does nothing.
 */
using MazeRunner;
using UnityEngine;

public class DestroyElementOutsideMainMenu : MonoBehaviour
{
  [SerializeField]
  private GameObject elementToDestroy;

  protected void OnEnable()
  {
    MazeRunner.GameService gameService = Sticky.Utils.Services.ServiceLocator.Instance.Get<MazeRunner.GameService>();
    if (!gameService.IsRunning)
      return;
    UnityEngine.Object.Destroy((UnityEngine.Object) this.elementToDestroy);
  }
}

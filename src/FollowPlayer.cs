/*
 * Each LateUpdate, keeps this object at its starting local offset and rotation relative to the
 * player GameObject, as if it were parented to it. Runner death and spawn events set and clear a
 * flag, and while that flag is set the object stops following and stays where it was.
 */
using MazeRunner;
using Player;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
  private Vector3 localPos;
  private Quaternion localRot;
  private PlayerService playerService;
  private GlobalEvents globalEvents;
  private bool isDeath;

  protected void Awake()
  {
    this.localPos = ((Component) this).transform.localPosition;
    this.localRot = ((Component) this).transform.localRotation;
    playerService = Sticky.Utils.Services.ServiceLocator.Instance.Get<PlayerService>();
    globalEvents = Sticky.Utils.Services.ServiceLocator.Instance.Get<GlobalEvents>();
  }

  protected void OnEnable()
  {
    this.globalEvents.Subscribe<RunnerDiedEvent>(new System.Action<RunnerDiedEvent>(this.OnRunnerDeath), false);
    this.globalEvents.Subscribe<RunnerSpawnedEvent>(new System.Action<RunnerSpawnedEvent>(this.OnRunnerSpawned), false);
  }

  protected void OnDisable()
  {
    this.globalEvents.Unsubscribe<RunnerDiedEvent>(new System.Action<RunnerDiedEvent>(this.OnRunnerDeath));
    this.globalEvents.Unsubscribe<RunnerSpawnedEvent>(new System.Action<RunnerSpawnedEvent>(this.OnRunnerSpawned));
  }

  private void OnRunnerDeath(RunnerDiedEvent rd)
  {
    this.isDeath = true;
  }

  private void OnRunnerSpawned(RunnerSpawnedEvent rsp)
  {
    this.isDeath = false;
  }

  protected void LateUpdate()
  {
    // Nothing moves while there is no player object.
    if (this.isDeath || !((UnityEngine.Object) this.playerService.PlayerGameObject != (UnityEngine.Object) null))
      return;
    Transform transform = this.playerService.PlayerGameObject.transform;
    // The saved local offset is rotated by the player's rotation and added to the player's
    // position, giving the world position; the rotation is composed the same way.
    Vector3 vector3 = transform.rotation * this.localPos + transform.position;
    Quaternion quaternion = transform.rotation * this.localRot;
    ((Component) this).transform.position = vector3;
    ((Component) this).transform.rotation = quaternion;
  }
}

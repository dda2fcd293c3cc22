/*
 * Each LateUpdate, places this object at its starting local offset and rotation relative to the
 * current game camera, as if it were parented to it. The camera is looked up lazily from the
 * camera service, because the instance may not exist yet at Awake. Runner death and spawn events
 * set and clear a flag, and when checkPlayerDeath is on, the object holds still while the runner
 * is dead.
 */
using GameCamera;
using MazeRunner;
using Player;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
  [SerializeField]
  private bool checkPlayerDeath;

  private Vector3 localPos;
  private Quaternion localRot;
  private CameraService camService;
  private GlobalEvents globalEvents;
  private Camera cam;
  private bool playerDeath;

  protected void Awake()
  {
    // The initial local pose is captured once and used as the fixed offset from then on.
    this.localRot = ((Component) this).transform.localRotation;
    this.localPos = ((Component) this).transform.localPosition;
    this.camService = Sticky.Utils.Services.ServiceLocator.Instance.Get<CameraService>();
    this.globalEvents = Sticky.Utils.Services.ServiceLocator.Instance.Get<GlobalEvents>();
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
    this.playerDeath = true;
  }

  private void OnRunnerSpawned(RunnerSpawnedEvent rsp)
  {
    this.playerDeath = false;
  }

  protected void LateUpdate()
  {
    if (this.cam == null && this.camService.CameraInstance != null)
    {
      CameraController cameraController = this.camService.CameraInstance.GetComponentInChildren<CameraController>();
      this.cam = cameraController.currentCamera;
    }
    if (!this.checkPlayerDeath || !this.playerDeath)
    {
      if (this.cam != null)
      {
        Transform transform = ((Component) this.cam).transform;
        // Rotating the stored offset by the camera's rotation and adding the camera's position
        // gives world space; e.g. offset (0,0,2) on a camera yawed 90° lands two units along world
        // +X from it.
        Vector3 vector3 = transform.rotation * this.localPos + transform.position;
        Quaternion quaternion = transform.rotation * this.localRot;
        ((Component) this).transform.position = vector3;
        ((Component) this).transform.rotation = quaternion;
      }
    }
  }
}

/*
 * Reacts to the sibling AnimationPlaybackBehaviour's activate and done events, subscribing in
 * OnEnable and unsubscribing in OnDisable. On the first activation the 'during' effect is shown
 * and played whatever its mode, and later activations stop it only in STOP mode. On done, the
 * 'done' effect plays once in PLAY mode or is stopped each time in STOP mode. Activation can also
 * send a camera shake event.
 */
using UnityEngine;
using Sticky.Utils.Services;

public class PlayEffectOnActivate : MonoBehaviour {
    private enum PlayOrStop {
        PLAY,
        STOP
    }

    [SerializeField]
    private ParticleSystem during;
    [SerializeField]
    private PlayOrStop duringMode;
    [SerializeField]
    private ParticleSystem done;
    [SerializeField]
    private PlayOrStop doneMode;

    [SerializeField]
    bool ShakeCamera;
    [SerializeField]
    float ShakeIntensity;
    [SerializeField]
    float ShakeDuration;

    /// <summary>
    /// These flags are never cleared here, so each effect is started at most once per component
    /// instance.
    /// </summary>
    private bool playingDuring = false;
    private bool playingDone = false;

    void OnEnable() {
        // Requires an AnimationPlaybackBehaviour on the same object, because its events are read
        // without a null check.
        var playbackBehaviour = GetComponent<MazeEngine.AnimationPlaybackBehaviour>();
        playbackBehaviour.onActivate += OnActivate;
        playbackBehaviour.onDone += OnDone;

        if(during != null) {
            // The 'during' effect stays hidden until the first activation switches it on.
            during.gameObject.SetActive(false);
        }
    }

    void OnDisable() {
        var playbackBehaviour = GetComponent<MazeEngine.AnimationPlaybackBehaviour>();
        playbackBehaviour.onActivate -= OnActivate;
        playbackBehaviour.onDone -= OnDone;
    }

    void OnActivate() {
        if(during != null) {
            if(!playingDuring) {
                during.Play();
                during.gameObject.SetActive(true);
                playingDuring = true;
            }
            else if(duringMode == PlayOrStop.STOP) {
                during.Stop();
            }
        }

        if(ShakeCamera) {
            var globalEvents = ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>();

            globalEvents.Invoke<CameraShakeEvent>(new CameraShakeEvent(ShakeDuration, ShakeIntensity));
        }
    }

    void OnDone() {
        if(done != null) {
            // In PLAY mode, any calls after the first do nothing.
            if(!playingDone && doneMode == PlayOrStop.PLAY) {
                done.Play();
                playingDone = true;
            }
            else if(doneMode == PlayOrStop.STOP) {
                done.Stop();
            }
        }
    }
}

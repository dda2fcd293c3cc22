/*
 * Each ShakeCam call sends a CameraShakeEvent with the configured duration and intensity through
 * the GlobalEvents service.
 */
using UnityEngine;
using Sticky.Utils.Services;

public class PlayCamShakeOnEvent : MonoBehaviour {
    [SerializeField]
    float ShakeDuration;
    [SerializeField]
    float ShakeIntensity;

    public void ShakeCam() {
        var globalEvents = ServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>();

        globalEvents.Invoke<CameraShakeEvent>(new CameraShakeEvent(ShakeDuration, ShakeIntensity));
    }
}

/*
 * On each enable, sends a UIAudioEvent of the configured type, with a second argument of 0,
 * through GlobalEvents.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

public class RaiseAudioEventOnEnable : MonoBehaviour
{
    [SerializeField] private UIAudioType audioType;

    protected void OnEnable()
    {
        ServiceLocator.Instance.Get<GlobalEvents>()
                      .Invoke(new UIAudioEvent(audioType, 0f));
    }
}

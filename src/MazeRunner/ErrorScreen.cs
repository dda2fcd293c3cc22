/*
 * Base for error screens: on Awake it fetches GlobalEvents and raises an error UI audio event, so
 * subclasses overriding Awake must call base.
 */
using UnityEngine;

using Sticky.Utils.Services;
using Sticky.Utils;

namespace MazeRunner
{
    public abstract class ErrorScreen : MonoBehaviour
    {
        protected GlobalEvents globalEvents;

        protected virtual void Awake()
        {
            globalEvents = ServiceLocator.Instance.Get<GlobalEvents>();
            UIAudioEvent error = new UIAudioEvent(UIAudioType.Error, 0);
            globalEvents.Invoke<UIAudioEvent>(error);
        }
    }
}

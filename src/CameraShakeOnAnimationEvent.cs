/*
 * Maps effect names to shake settings. When Shake receives a name, it raises a camera shake event
 * on the global event service for each matching entry.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

public class CameraShakeOnAnimationEvent : MonoBehaviour
{
    [Serializable]
    public class ShakeInfo
    {
        public string effectName;
        public float duration = 0.5f;
        public float intensity = 0.2f;
    }

    [SerializeField]
    private ShakeInfo[] shakes;

    public void Shake(string name)
    {
        foreach (var shake in shakes)
        {
            // Names match case-insensitively under the invariant culture. Duplicate names fire one
            // event each, and an unknown name fires none.
            if (shake.effectName.Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new CameraShakeEvent(shake.duration, shake.intensity));
            }
        }
    }
}

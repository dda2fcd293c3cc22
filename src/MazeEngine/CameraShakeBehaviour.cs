/*
 * Shakes the camera when the player comes in range. It registers a duration and an intensity as
 * data dependencies, with the serialized fields as defaults. When triggered, it reads both back
 * and raises a CameraShakeEvent through the GlobalEvents service.
 */
#region using directives

using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using UnityEngine;

#endregion

namespace MazeEngine
{
public class CameraShakeBehaviour :
    PlayerTimedBehaviour
{
    /***********************************/
    #region Private Fields

    [SerializeField]
    private float defaultDuration = 0.5f;

    [SerializeField]
    private float defaultIntensity = 1f;

    #endregion

    /***********************************/
    #region PlayerTimedBehaviour Members

    protected override void RegisterDataDependencies()
    {
        base.RegisterDataDependencies();

        this.RegisterDependency("duration", defaultDuration);
        this.RegisterDependency("intensity", defaultIntensity);
    }

    protected override void OnPlayerInRange(float startPercentage)
    {
        // These key strings must match the ones registered in RegisterDataDependencies.
        float duration = this.GetDependencyData<float>("duration");
        float intensity = this.GetDependencyData<float>("intensity");

        ServiceLocator.Instance.Get<GlobalEvents>().Invoke(new CameraShakeEvent(duration, intensity));
    }

    #endregion
}
}

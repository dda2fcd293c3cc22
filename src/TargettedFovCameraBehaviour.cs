/*
 * Takes the camera position from one locator, aims it at a second, and derives the field of view
 * from the local height of a third. It can optionally smooth each result from the previous call,
 * and keeps the last result between calls as the starting point for that smoothing.
 */
using UnityEngine;

public class TargettedFovCameraBehaviour : CameraBehaviour
{
    [SerializeField] private Transform cameraLocator;
    [SerializeField] private Transform targetLocator;
    [SerializeField] private Transform fovLocator;

    /// <summary>
    /// With the default of 1000, a locator at local y 0.06 gives a 60 degree field of view.
    /// </summary>
    [SerializeField] private float fovScale = 1.0f * 1000.0f;
    /// <summary>
    /// Any value of zero or below, including the default -1, turns smoothing off.
    /// </summary>
    [SerializeField] private float lerpSpeed = -1.0f;

    public Transform CameraLocator { get { return cameraLocator; } set { cameraLocator = value; } }
    public Transform TargetLocator { get { return targetLocator; } set { targetLocator = value; } }
    public Transform FovLocator { get { return fovLocator; } set { fovLocator = value; } }
    public float FovScale { get { return fovScale; } set { fovScale = value; } }
    public float LerpSpeed { get { return lerpSpeed; } set { lerpSpeed = value; } }

    private CameraPositioning prevPositioning;

    public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning)
    {
        // If any locator is missing, the input is returned as it came and prevPositioning keeps
        // its old value.
        if (CameraLocator == null || TargetLocator == null || FovLocator == null)
        {
            return currentPositioning;
        }

        // Enumerate the positions and orientation
        currentPositioning.position = CameraLocator.position;
        currentPositioning.rotation = TargetLocator == null ? CameraLocator.rotation : Quaternion.LookRotation(TargetLocator.position - CameraLocator.position);

        if (FovLocator != null)
        {
            currentPositioning.fieldOfView = FovLocator.localPosition.y * fovScale;
        }

        // If this is meant to be lerped, lerp it
        if (lerpSpeed > 0)
        {
            // Vector3.Lerp and Quaternion.Slerp clamp the factor to 1. With lerpSpeed 5 and 0.02 s
            // per frame, each call moves a tenth of the way.
            float speed = Time.deltaTime * lerpSpeed;
            // The WasSet flags skip smoothing for any part not set on the stored previous result.
            if (prevPositioning.positionWasSet) currentPositioning.position = Vector3.Lerp(prevPositioning.position, currentPositioning.position, speed);
            if (prevPositioning.rotationWasSet) currentPositioning.rotation = Quaternion.Slerp(prevPositioning.rotation, currentPositioning.rotation, speed);
            if (prevPositioning.fieldOfViewWasSet && currentPositioning.fieldOfViewWasSet) currentPositioning.fieldOfView = Mathf.Lerp(prevPositioning.fieldOfView, currentPositioning.fieldOfView, speed);
        }
        // Stores the smoothed result, so the next call eases on from what was returned rather than
        // from the raw locator values.
        prevPositioning = currentPositioning;

        return currentPositioning;
    }
}

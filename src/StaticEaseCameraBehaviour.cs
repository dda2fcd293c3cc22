/*
 * Moves the given position and rotation a tenth of the way toward this object's transform on each
 * call, and sets a fixed field of view.
 */
using UnityEngine;

public class StaticEaseCameraBehaviour : CameraBehaviour
{
    private Transform trans;
    [SerializeField] private float     fov = 60.0f;

    private void Awake()
    {
        trans = transform;
        
    }

    public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning)
    {
        // The 0.1 step applies per call, not per second, so the easing speed depends on how often
        // this is called.
        currentPositioning.position = Vector3.Lerp(currentPositioning.position, trans.position, 0.1f);
        currentPositioning.rotation = Quaternion.Lerp(currentPositioning.rotation, trans.rotation, 0.1f);
        currentPositioning.fieldOfView = fov;

        return currentPositioning;
    }
}

/*
 * Places the camera exactly at this object's transform with a fixed field of view. Until Awake has
 * cached the transform, it returns the input positioning unchanged.
 */
using UnityEngine;

public class StaticCameraBehaviour : CameraBehaviour
{
    private Transform trans;
    [SerializeField] private float     fov = 60.0f;

    private void Awake()
    {
        trans = transform;
    }

    public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning)
    {
        if (trans == null)
        {
            return currentPositioning;
        }

        currentPositioning.position = trans.position;
        currentPositioning.rotation = trans.rotation;
        currentPositioning.fieldOfView = fov;

        return currentPositioning;
    }
}

/*
 * Holds inspector references to the near, mid, far and sky cameras and the follow camera, plus a
 * range value for each of those four cameras; the class defines no behaviour.
 */
using UnityEngine;

public class SingleCoreCameraSettings : MonoBehaviour
{
    [SerializeField]
    private Camera             nearCamera;
    [SerializeField]
    private CameraFollowPlayer followCam;
    [SerializeField]
    private Camera             midCamera;
    [SerializeField]
    private Camera             farCamera;
    [SerializeField]
    private Camera             skyCamera;

    [SerializeField]
    private float nearRange;
    [SerializeField]
    private float skyRange = 250;
    [SerializeField]
    private float farRange = 70;
    [SerializeField]
    private float midRange = 30;
}

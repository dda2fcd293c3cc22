/*
 * Spins this object by X_Rot, Y_Rot and Z_Rot degrees per second, optionally ignoring time scale.
 * Its starting angle grows with distance from the main camera. When a cache key is set, the
 * current angles are stored in a static dictionary shared by all instances, so a later object with
 * the same key starts from the last stored angles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateGO : MonoBehaviour
{
    private static Dictionary<string, Vector3> rotationCache = new Dictionary<string, Vector3>();

    private const float START_ROT_PER_DIST_FROM_CAMERA = 0.05f;

    public float X_Rot = 0;
    public float Y_Rot = -2.0f;
    public float Z_Rot = 0;
    [SerializeField] private string startRotationCache = string.Empty;
    [SerializeField] private bool ignoreTimeScale;

    private float deltaTime
    {
        get { return ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime; }
    }

    IEnumerator Start()
    {
        var trans = transform;

        if (string.IsNullOrEmpty(startRotationCache) || !rotationCache.ContainsKey(startRotationCache))
        {
            SetStartRot(trans);
        }
        else
        {
            trans.localRotation = Quaternion.Euler(rotationCache[startRotationCache]);
        }

        bool hasRotationCache = !string.IsNullOrEmpty(startRotationCache);
		// The loop ends once the component is disabled and does not restart when it is enabled
		// again.
		while(enabled)
		{
            Vector3 rot = new Vector3( X_Rot * deltaTime, Y_Rot * deltaTime, Z_Rot * deltaTime );
            trans.localRotation *= Quaternion.Euler(rot);

            if (hasRotationCache)
            {
                rotationCache[startRotationCache] = trans.localEulerAngles;
            }

            yield return null;
        }
    }

    private void SetStartRot(Transform trans)
    {
        if (null == trans || null == Camera.main)
            return;

        float dist = Vector3.Distance(trans.position, Camera.main.transform.position);
        // At 0.05 per unit of distance, an object 20 units away starts at 1× the per-second rates,
        // e.g. -2° about Y.
        float modifier = dist * START_ROT_PER_DIST_FROM_CAMERA;
        Vector3 startRotation = new Vector3(X_Rot * modifier, Y_Rot * modifier, Z_Rot * modifier); trans.localRotation = Quaternion.Euler(startRotation);

        if (!string.IsNullOrEmpty(startRotationCache))
        {
            rotationCache.Add(startRotationCache, startRotation);
        }
    }
}

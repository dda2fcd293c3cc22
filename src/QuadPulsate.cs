/*
 * Each frame, passes minScale, maxScale and |sin(time × scaleSpeed)| to an easing function and
 * applies the result to the graphic as a uniform scale.
 */
using System.Collections;
using UnityEngine;


public class QuadPulsate : MonoBehaviour
{
    public Transform graphic;
    public float scaleSpeed = 1.0f;
    public float minScale = 0.5f;
    public float maxScale = 1.0f;

    IEnumerator Start()
    {
        while (true)
        {
            float prog = Mathf.Abs( Mathf.Sin( Time.time * scaleSpeed ) );
            graphic.localScale = Vector3.one * Easing.EaseInOutSine( minScale, maxScale, prog );
            yield return null;
        }
    }
}

/*
 * At start, casts a ray down from the origin for up to two units; a hit puts this object 0.2 units
 * above the ground, a miss removes its renderer.
 */
using UnityEngine;

public class DropToFloor : MonoBehaviour {

    [SerializeField]
    private LayerMask layerMask;
    [SerializeField]
    private Transform raycastOrigin;

    void Start ()
    {
        RaycastHit hitInfo;
        if( Physics.Raycast( raycastOrigin.position, -Vector3.up, out hitInfo, 2, layerMask ) )
        {
            transform.position = hitInfo.point + 0.2f * Vector3.up;
        }
        else
        {
            Destroy( GetComponent<Renderer>() );
        }
	}
}

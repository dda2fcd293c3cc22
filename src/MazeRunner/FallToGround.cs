/*
 * Every frame, casts a ray down from one unit above this object onto the ground layers and moves
 * it toward the hit point at fallSpeed units per second; with no hit it stays put.
 */
using UnityEngine;


namespace MazeRunner
{
  public class FallToGround : MonoBehaviour
  {
    [SerializeField]
    private float fallSpeed = 1.0f;


    [SerializeField]
    private LayerMask groundLayers;

    private Transform trans;

    protected void Awake()
    {
      trans = transform;
    }

    protected void Update()
    {
      RaycastHit hit;
      if( Physics.Raycast( trans.position + Vector3.up, Vector3.down, out hit, float.MaxValue, groundLayers.value ) )
      {
        var groundPos = hit.point;
        trans.position = Vector3.MoveTowards( trans.position, groundPos, fallSpeed * Time.deltaTime );
      }
    }
  }
}

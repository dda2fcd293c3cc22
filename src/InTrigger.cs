/*
 * Passes trigger entries on as a configurable message sent up the parent chain.
 */
using UnityEngine;


public class InTrigger : MonoBehaviour
{
    [SerializeField]
    private string msg = "In";

    void OnTriggerEnter(Collider c)
    {
        gameObject.SendMessageUpwards(this.msg, c, SendMessageOptions.DontRequireReceiver);
    }
}

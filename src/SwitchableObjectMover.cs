/*
 * Moves this object to one of two configured local positions, chosen by whether the switchable is
 * true or false.
 */
using UnityEngine;

public class SwitchableObjectMover : SwitchableObjectBase
{
    [SerializeField] private Vector3 positionOnTrue;
    [SerializeField] private Vector3 positionOnFalse;

    protected override void OnChanged(bool active)
    {
        if (gameObject != null)
            gameObject.transform.localPosition = active ? positionOnTrue : positionOnFalse;
    }
}

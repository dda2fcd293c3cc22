/*
 * Shows or hides its game object according to the switchable's value, inverted by hideWhenTrue.
 * The object stays hidden while any other hider on the same object wants it hidden.
 */
using UnityEngine;

public class SwitchableObjectHider : SwitchableObjectBase
{
    [SerializeField] bool hideWhenTrue;

    public bool ShouldDisplay
    {
        // For example, with hideWhenTrue set, the object is displayed only while Active is false.
        get { return Active == !hideWhenTrue; }
    }

    private bool otherHidersWantDisable
    {
        get
        {
            SwitchableObjectHider[] hiders = GetComponents<SwitchableObjectHider>();

            for(int i =0; i < hiders.Length; ++i)
            {
                if(hiders[i] != this && !hiders[i].ShouldDisplay)
                {
                    return true;
                }
            }
            return false;
        }
    }

    protected override void OnChanged(bool active)
    {
        if (gameObject != null)
            gameObject.SetActive(ShouldDisplay && !otherHidersWantDisable);
    }
}

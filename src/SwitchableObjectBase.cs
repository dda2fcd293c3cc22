/*
 * Base class for components that react to a Switchable found by reflection on another component.
 * The named public property is tried first, then a public field with that name. Once the
 * Switchable is found, the component subscribes to its Changed event and immediately passes its
 * current value to the subclass's OnChanged. Awake, OnEnable and reads of Active retry the lookup
 * until it succeeds.
 */
using System.Reflection;
using UnityEngine;

public abstract class SwitchableObjectBase : MonoBehaviour
{
    [SerializeField] MonoBehaviour lookup;
    [SerializeField] string switchableName;

    private Switchable switchable;
    public bool Active
    {
        get
        {
            if (switchable == null)
                FindSwitchableInLookup();
            // Reads false while no switchable has been found.
            return switchable != null && switchable.Value;
        }
    }

    public string SwitchName
    {
        get { return switchableName; }
    }

    protected void Awake()
    {
        FindSwitchableInLookup();
    }

    protected void OnEnable()
    {
        FindSwitchableInLookup();
    }

    protected void OnDestroy ()
    {
        if(switchable != null)
        {
            switchable.Changed -= OnChanged;
        }
    }

    private void FindSwitchableInLookup()
    {
        // Checking that switchable is still null keeps OnChanged from being subscribed twice
        // across Awake and OnEnable.
        if (lookup != null && switchable == null)
        {
            PropertyInfo prop = lookup.GetType().GetProperty(switchableName);
            if (prop != null)
            {
                // The value must be a Switchable or the cast throws. A null value leaves the
                // lookup to be retried later.
                switchable = (Switchable) prop.GetValue(lookup, null);
            }
            else
            {
                FieldInfo field = lookup.GetType().GetField(switchableName);
                if(field != null)
                {
                    switchable = (Switchable) field.GetValue(lookup);
                }
            }
            RegisterSwitchable();
        }
    }

    private void RegisterSwitchable ()
    {
        if(switchable != null)
        {
            switchable.Changed += OnChanged;
            OnChanged(switchable);
        }
    }

    protected abstract void OnChanged(bool active);

}

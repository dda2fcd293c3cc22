/*
 * Drives a store screen's horizontal scroll and a selection marker. Start reads the static ItemTab
 * to pick a scroll target and a marker position. Update then snaps the ScrollRect and the marker
 * onto those targets every frame. PressTab and MoveTabSelection can be wired to UI events to
 * change the targets later.
 */
using UnityEngine;

public class CurrencyTabs : MonoBehaviour
{
	/// <summary>
	/// Static, so every instance shares it, and it must be set before Start runs. NULL, the default
	/// zero, leaves the scroll target at 0 and puts the marker on initialSelection.
	/// </summary>
	public static CurrencyTabs.StoreItemTab ItemTab;	

    [SerializeField] GameObject scrollContainer;
    [SerializeField] GameObject initialSelection;
    [SerializeField] GameObject tabSelector;
    [SerializeField] GameObject softCurrencyGO;
    [SerializeField] GameObject hardCurrencyGO;
    [SerializeField] GameObject gachaponGO;
    [SerializeField] GameObject boosterGO;

    UnityEngine.UI.ScrollRect scrollRectComponent;
    float scrollRectTarget;
    Vector3 selectionTarget;

    protected void Start()
    {
        scrollRectComponent = scrollContainer.GetComponent<UnityEngine.UI.ScrollRect>();

        // Tab values are percentages of the scroll width. 0, 33, 66 and 100 become the normalized
        // positions 0, 0.33, 0.66 and 1.0.
        switch(ItemTab)
        {
        	case CurrencyTabs.StoreItemTab.SOFT_CURRENCY:
        		Debug.Log("tgt = soft");
        		PressTab(0);
        		selectionTarget = softCurrencyGO.transform.position;
        		break;
        	case CurrencyTabs.StoreItemTab.HARD_CURRENCY:
        		Debug.Log("tgt = hard");
        		PressTab(33);
        		selectionTarget = hardCurrencyGO.transform.position;
        		break;
        	case CurrencyTabs.StoreItemTab.GACHAPON:
        		Debug.Log("tgt = gachapon");
        		PressTab(66);
        		selectionTarget = gachaponGO.transform.position;
        		break;
        	case CurrencyTabs.StoreItemTab.BOOSTS:
        		Debug.Log("tgt = boosts");
        		PressTab(100);
        		selectionTarget = boosterGO.transform.position;
        		break;
        	default:
        		selectionTarget = initialSelection.transform.position;
        		break;
        }
    }

    protected void Update()
    {
        UpdateTabLocation();
        LerpSelection();
    }

    /// <summary>
    /// Divides by 100, so 66 gives 0.66; the ScrollRect itself moves on the next Update, not here.
    /// </summary>
    public void PressTab(int value)
    {
        scrollRectTarget = ((float)value) / 100.0f;
    }

    /// <summary>
    /// The cast throws if the object is not a GameObject. The marker jumps to that object's world
    /// position on the next frame.
    /// </summary>
    public void MoveTabSelection(Object targetObject)
    {
        GameObject targetGO = (GameObject)targetObject;
        selectionTarget = targetGO.transform.position;
    }

    /// <summary>
    /// Moves the marker straight onto the target in one step.
    /// </summary>
    void LerpSelection()
    {
        if (tabSelector.transform.position == selectionTarget)
        {
            return;
        }
        tabSelector.transform.position = selectionTarget;
    }

    /// <summary>
    /// Writes only when the value differs, so a user drag is pulled back to the target on the
    /// following frame.
    /// </summary>
    void UpdateTabLocation()
    {
        if(scrollRectComponent.horizontalNormalizedPosition == scrollRectTarget)
        {
            return;
        }
        scrollRectComponent.horizontalNormalizedPosition = scrollRectTarget;
    }

    public enum StoreItemTab
    {
    	NULL = 0,
    	SOFT_CURRENCY,
    	HARD_CURRENCY,
    	GACHAPON,
    	BOOSTS
    }
}

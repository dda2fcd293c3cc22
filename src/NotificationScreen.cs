/*
 * Two-button notification popup that forwards clicks to C# events. Each OnEnable wires the buttons
 * to PressLeftButton and PressRightButton. Those raise LeftButtonEvent or RightButtonEvent for
 * whoever subscribed. Subclasses can override the press methods to run extra steps around the
 * dispatch.
 */
using UnityEngine;
using UnityEngine.UI;

using Sticky;
using Sticky.Utils;

using Store;


public class NotificationScreen : MonoBehaviour
{
    [SerializeField] LocalizedText titleText;
    [SerializeField] LocalizedText titleTextOutline;
    [SerializeField] LocalizedText descriptionText;
    [SerializeField] Button leftButton;
    [SerializeField] Button rightButton;

    private Wallet wallet;

    private GlobalEvents globalEvents;
    private CoroutineService coroutineService;

    public delegate void LeftButtonDelegate();
    public event LeftButtonDelegate LeftButtonEvent;

    public delegate void RightButtonDelegate();
    public event RightButtonDelegate RightButtonEvent;

    protected void OnEnable()
    {
        Initialize();
    }


    protected void Destroy()
    {
        //do nothing
    }


    private void Initialize()
    {
        leftButton.onClick.RemoveListener(PressLeftButton);
        leftButton.onClick.AddListener(PressLeftButton);
        rightButton.onClick.RemoveListener(PressRightButton);
        rightButton.onClick.AddListener(PressRightButton);
    }

    protected virtual void PressLeftButton()
    {
        DispatchLeftButtonEvent();
    }

    protected virtual void PressRightButton()
    {
        DispatchRightButtonEvent();
    }

    private void DispatchLeftButtonEvent()
    {
        // The null check covers the case of no subscribers, since invoking a null event would
        // throw.
        if (LeftButtonEvent != null)
        {
            LeftButtonEvent();
        }
    }

    private void DispatchRightButtonEvent()
    {
        if (RightButtonEvent != null)
        {
            RightButtonEvent();
        }
    }
}

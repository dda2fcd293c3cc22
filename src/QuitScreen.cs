/*
 * Quit-confirmation popup whose two buttons notify local subscribers and then post a command over
 * a shared channel. OnEnable wires leftButton and rightButton to the press methods. Left raises
 * LeftButtonEvent, then sends Close. Right raises RightButtonEvent, then sends Quit.
 * RegisterCommunicationChannel must run before any click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Sticky;
using Sticky.Utils;

using Store;

using MazeRunner;


public class QuitScreen : MonoBehaviour, ICommunicant
{
    [SerializeField] Button leftButton;
    [SerializeField] Button rightButton;

    private Wallet wallet;

    private GlobalEvents globalEvents;
    private CoroutineService coroutineService;

    private IEventDispatcher communicationChannel;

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

    /// <summary>
    /// Null is rejected here, so a press can only meet a null channel when none was ever
    /// registered. The last channel registered wins.
    /// </summary>
    public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
    {
        if (communicationChannel == null)
        {
            throw new ArgumentNullException("communicationChannel cannot be null.");
        }

        this.communicationChannel = communicationChannel;
    }


    private void Initialize()
    {
        leftButton.onClick.RemoveListener(PressLeftButton);
        leftButton.onClick.AddListener(PressLeftButton);
        rightButton.onClick.RemoveListener(PressRightButton);
        rightButton.onClick.AddListener(PressRightButton);
    }

    /// <summary>
    /// Local subscribers run first, then Close goes out on the channel. If no channel is set, the
    /// invoke throws after the subscribers have already run.
    /// </summary>
    protected virtual void PressLeftButton()
    {
        DispatchLeftButtonEvent();
        communicationChannel.Invoke<Close>(new Close());
    }

    protected virtual void PressRightButton()
    {
        DispatchRightButtonEvent();
        communicationChannel.Invoke<Quit>(new Quit());
    }


    private void DispatchLeftButtonEvent()
    {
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

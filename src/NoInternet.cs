/*
 * Popup component that reports a choice over an event channel. A left press sends a Close event
 * and a right press sends a Quit event through the dispatcher given to
 * RegisterCommunicationChannel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Sticky;
using Sticky.Utils;

using Store;

using MazeRunner;


public class NoInternet : MonoBehaviour, ICommunicant
{
    [SerializeField] Button okayButton;

    private Wallet wallet;

    private GlobalEvents globalEvents;
    private CoroutineService coroutineService;

    private IEventDispatcher communicationChannel;

    protected void OnEnable()
    {
        Initialize();
    }


    protected void Destroy()
    {
        //do nothing
    }

    /// <summary>
    /// Both presses use the stored channel, so this must run before either press. Null is rejected
    /// with ArgumentNullException.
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

    }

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
    }

    private void DispatchRightButtonEvent()
    {
    }
}

/*
 * Re-raises this object's trigger entries as a C# event.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using System;
using UnityEngine;

namespace MazeRunner
{
  public class ForwardTriggerEvents : MonoBehaviour
  {
    /// <summary>
    /// The empty default handler lets the event be raised with no subscribers.
    /// </summary>
    public event Action<Collider> TriggerEntered = (Action<Collider>) (a => {});

    protected void OnTriggerEnter(Collider other)
    {
      this.TriggerEntered(other);
    }
  }
}

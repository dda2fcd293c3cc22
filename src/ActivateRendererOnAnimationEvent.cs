/*
 * Enables the assigned renderer when something invokes ActivateRenderer; nothing here disables it
 * again.
 */
using UnityEngine;

public class ActivateRendererOnAnimationEvent : MonoBehaviour
{
    [SerializeField]
    private Renderer rennie;

    private void ActivateRenderer()
    {
        rennie.enabled = true;
    }
}

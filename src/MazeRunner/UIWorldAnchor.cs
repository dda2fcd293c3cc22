/*
 * While enabled, registers this object's RectTransform under the serialized identifier with the
 * located anchor service, and removes that entry again on disable.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    [RequireComponent(typeof(RectTransform))]
    public class UIWorldAnchor : MonoBehaviour
    {
        [SerializeField]
        private string identifier;

        private UIWorldAnchorService service;

        protected void OnEnable()
        {
            service = ServiceLocator.Instance.Get<UIWorldAnchorService>();
            service.AddAnchor(identifier, GetComponent<RectTransform>());
        }

        protected void OnDisable()
        {
            // Relies on the service cached in OnEnable, which Unity calls before OnDisable.
            service.RemoveAnchor(identifier);
        }
    }
}

// Stand-in for Unity's Selectable and Button: a click invokes onClick while the button is active and interactable.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;

        // An enabled CanvasGroup on this object or a parent that is not interactable blocks interaction.
        public virtual bool IsInteractable()
        {
            return interactable && GetComponentsInParent<CanvasGroup>().All(g => !g.enabled || g.interactable);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }
}

/*
 * Lets a DimService show or hide this object by setting a CanvasGroup's alpha to 1 or 0; the
 * object registers with the service on enable and unregisters on disable.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace GalvaVik
{
    public class Dimmer : MonoBehaviour, IDimmer
    {
        #region IDimmer implementation

        public bool IsVisible
        {
            get
            {
                // Only an alpha of exactly 1 reports visible; any partial value reads as hidden.
                return group.alpha == 1.0f;
            }
            set
            {
                group.alpha = value ? 1.0f : 0.0f;
            }
        }

        #endregion

        private CanvasGroup group;

        private void OnEnable()
        {
            // The group is created here, so IsVisible can be used only after the object has been
            // enabled.
            if (group == null)
                group = gameObject.AddComponent<CanvasGroup>();
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            serviceLocator.Get<DimService>().RegisterDim(this);
        }

        private void OnDisable()
        {
            IServiceLocator serviceLocator = ServiceLocator.Instance;
            serviceLocator.Get<DimService>().UnregisterDim(this);
        }

    }
}

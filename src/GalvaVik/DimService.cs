/*
 * Keeps dimmed layers from stacking their darkness: of the dimmers registered, only the latest
 * shows. A new dimmer hides the one below it, and when the shown one leaves, the latest of those
 * remaining shows again.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;

namespace GalvaVik
{
    public class DimService : IService
    {
        private readonly List<IDimmer> dimmers = new List<IDimmer>();

        public void RegisterDim(IDimmer dimmer)
        {
            if (dimmers.Count > 0)
            {
                dimmers[dimmers.Count - 1].IsVisible = false;
            }
            dimmers.Add(dimmer);
            dimmer.IsVisible = true;
        }

        public void UnregisterDim(IDimmer dimmer)
        {
            dimmers.Remove(dimmer);
            if (dimmers.Count > 0)
            {
                dimmers[dimmers.Count - 1].IsVisible = true;
            }
        }
    }
}

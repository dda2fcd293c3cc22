/*
 * Creates a GameObject with a SponsorPayPluginMonoBehaviour component, then builds a
 * SponsorPayAdaptor from that type's static PluginInstance, which is read after AddComponent.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using GalvaVik;
using UnityEngine;

namespace GalvaVik
{
    public class SponsorPayAdaptorFactory : IServiceFactory<SponsorPayAdaptor>
    {
        public SponsorPayAdaptor Construct(IServiceLocator serviceLocator)
        {
            var go = new GameObject("SponsorPayPluginMonoBehaviour");
            go.AddComponent<SponsorPayPluginMonoBehaviour>();
            return new SponsorPayAdaptor(SponsorPayPluginMonoBehaviour.PluginInstance);
        }
    }
}

/*
 * Supplies the hint library through its resource-based base factory, using the asset path
 * HintLibrary, after first requesting the localization service from the locator.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
public class HintLibraryFactory : ResourceServiceFactory<HintLibrary>
{
    protected override string AssetPath { get { return "HintLibrary"; } }
    
    public override HintLibrary Construct(IServiceLocator serviceLocator)
    {
        // Ensure we can get serialized strings from the localization service
        serviceLocator.Get<Sticky.Utils.Localization.LocalizationService>();

        return base.Construct(serviceLocator);
    }
}
}

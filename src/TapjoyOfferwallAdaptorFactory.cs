/*
 * Instantiates the "TapjoyUnity" prefab from Resources, strips Unity's "(Clone)" suffix from the
 * instance name, and passes the instance to a new TapjoyOfferwallAdaptor.
 */
using System;
using UnityEngine;
using Sticky.Utils.Services;

public class TapjoyOfferwallAdaptorFactory : IServiceFactory<TapjoyOfferwallAdaptor>
{
    public TapjoyOfferwallAdaptor Construct(IServiceLocator serviceLocator) {
        var rsrcTapjoy = Resources.Load<GameObject>("TapjoyUnity");
        var tapjoyGO = UnityEngine.Object.Instantiate(rsrcTapjoy);
        tapjoyGO.name = tapjoyGO.name.Replace("(Clone)", string.Empty);

        return new TapjoyOfferwallAdaptor(tapjoyGO);
    }
}

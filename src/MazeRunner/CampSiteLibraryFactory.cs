/*
 * Supplies the camp site library by loading the asset named CampSiteLibrary from Resources, and
 * throws rather than returning null when it is missing.
 */
using System;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
public class CampSiteLibraryFactory : IServiceFactory<CampSiteLibrary>
{
    public CampSiteLibrary Construct(IServiceLocator serviceLocator)
    {
        var res = Resources.Load<CampSiteLibrary>("CampSiteLibrary");
        if (res == null)
        {
            throw new Exception("Can't find a 'CampSiteLibrary' in resources.");
        }

        return res;
    }
}
}

/*
 * Service factory that loads the asset named CommodityDescriptionLibrary from a Resources folder
 * when the locator constructs the service.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Store
{
	public class CommodityDescriptionServiceFactory: IServiceFactory<CommodityDescriptionLibrary> 
	{
		public CommodityDescriptionLibrary Construct(IServiceLocator serviceLocator)
		{
			CommodityDescriptionLibrary lib = Resources.Load ("CommodityDescriptionLibrary", typeof(CommodityDescriptionLibrary)) as CommodityDescriptionLibrary;

			// Null covers both a missing asset and one of another type; either way construction
			// throws instead of returning null.
			if(lib == null)
			{
				throw new System.Exception("Cant find a 'CommodityDescriptionLibrary' in a resources folder");
			}

			return lib;
		}
	}
}

/*
 * Service factory that loads the MazeRunner CommodityGraphicLibrary asset from a Resources folder
 * by name and throws if it is not found.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Store
{
	public class CommodityGraphicLibraryServiceFactory: IServiceFactory<MazeRunner.CommodityGraphicLibrary> 
	{
		public MazeRunner.CommodityGraphicLibrary Construct(IServiceLocator serviceLocator)
		{
			MazeRunner.CommodityGraphicLibrary lib = Resources.Load ("CommodityGraphicLibrary", typeof(MazeRunner.CommodityGraphicLibrary)) as MazeRunner.CommodityGraphicLibrary;

			// Null covers both a missing asset and one of another type; either way construction
			// throws instead of returning null.
			if(lib == null)
			{
				throw new System.Exception("Can't find a 'CommoditySpriteLibrary' in a resources folder");
			}
			
			return lib;
		}
	}
}

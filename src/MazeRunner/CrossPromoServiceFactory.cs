/*
 * Builds the cross-promo service on a new GameObject named "MelriLor" with an added CrossPromo
 * component; each Construct call creates another such object.
 */
using UnityEngine;
using Sticky.Utils.Services;
using MelriLor.CrossPromo;

namespace MazeRunner
{
	public class CrossPromoServiceFactory : IServiceFactory<CrossPromoService>
	{
		public CrossPromoService Construct(IServiceLocator serviceLocator)
		{
			GameObject crossPromoObject = new GameObject("MelriLor");
			CrossPromo crossPromo = crossPromoObject.AddComponent<CrossPromo>();
			return new CrossPromoService(crossPromo);
		}
	}
}

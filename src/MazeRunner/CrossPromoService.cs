/*
 * Wraps a CrossPromo component so flow actions can pause and resume it; the component is paused at
 * construction until SetActive is called.
 */
using UnityEngine;
using Sticky.Utils.Services;
using MelriLor.CrossPromo;

namespace MazeRunner
{
	public class CrossPromoService : BasicRunnableService
	{
		private MelriLor.CrossPromo.CrossPromo crossPromo;
		
		public CrossPromoService(MelriLor.CrossPromo.CrossPromo crossPromo)
		{
			this.crossPromo = crossPromo;
			SetInactive();
		}

		public void SetActive() 
		{
			crossPromo.Resume();
		}
		
		public void SetInactive()
		{
			crossPromo.Pause();
		}
	}
}

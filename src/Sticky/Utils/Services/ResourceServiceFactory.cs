/*
 * Builds a service that is an asset: loads it from Resources at the path the subclass names.
 */
using UnityEngine;

namespace Sticky.Utils.Services
{
	public abstract class ResourceServiceFactory<T> : IServiceFactory<T> where T : Object, IService
	{
		protected abstract string AssetPath { get; }

		public virtual T Construct(IServiceLocator serviceLocator)
		{
			return Resources.Load<T>(AssetPath);
		}
	}
}

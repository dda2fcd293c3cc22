/*
 * Typed service factory whose Construct builds one service kind from a locator, hiding the untyped
 * base Construct.
 */
using Sticky.Utils.Services.Internal;

namespace Sticky.Utils.Services {
	public interface IServiceFactory<out ServiceType> : Sticky.Utils.Services.Internal.IServiceFactory where ServiceType : IService
	{	
		new ServiceType Construct(IServiceLocator serviceLocator);
	}
}

/*
 * The untyped side of a service factory, as the locator's SetFactory takes it.
 */
namespace Sticky.Utils.Services.Internal
{
	public interface IServiceFactory
	{
	}
}

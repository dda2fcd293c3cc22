/*
 * Marks anything that the service locator can hold.
 */
namespace Sticky.Utils.Services
{
	public interface IService
	{
	}
}

/*
 * Something whose Update method is called by an outside driver.
 */
namespace Sticky.Utils
{
	public interface IUpdatable
	{
		void Update();
	}
}

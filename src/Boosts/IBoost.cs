/*
 * A boost service that is activated, updated and deactivated, and that exposes a Valid flag.
 */
using Sticky.Utils.Services;

namespace Boosts
{
	public interface IBoost : IService
	{
		bool Valid { get; }
		void Activate();
		void Update();
		void Deactivate ();
	}
}

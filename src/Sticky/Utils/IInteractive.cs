/*
 * Something whose input can be switched on and off, as the flow does when a layer or state gains or
 * loses the top of the stack.
 */
namespace Sticky.Utils
{
	public interface IInteractive
	{
		bool IsInteractive { get; }
		void EnableInteraction();
		void DisableInteraction();
	}
}

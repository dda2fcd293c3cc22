/*
 * Reports through IsValid whether an object is currently valid.
 */
namespace Sticky.Utils
{
	public interface IValidator
	{
		bool IsValid { get; }
	}
}

/*
 * Exposes a float value that callers can read but not set.
 */
namespace Sticky.Utils.Data
{
	public interface IFloatReference
	{
		float Value { get; }
	}
}

/*
 * A value provider that is bounded by a minimum and a maximum.
 */
namespace Options
{
	public interface IRangedValueProvider<T> : IValueProvider<T>
	{
		T Min { get; }
		T Max { get; }
	}
}

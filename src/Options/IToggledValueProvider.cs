/*
 * A value provider that also lists every value it can take.
 */
using System.Collections.Generic;

namespace Options
{
	public interface IToggledValueProvider<T> : IValueProvider<T>
	{
		List<T> AllValues { get; }
	}
}

/*
 * Supplies intro and outro coroutines, each driven through the transition handle it is given.
 */
using System.Collections;

namespace Sticky.Utils {
public interface ITransitionable
{
	string Name { get; }
	IEnumerator GetIntroRoutine (ITransitionHandle handle);
	IEnumerator GetOutroRoutine (ITransitionHandle handle);
}

}

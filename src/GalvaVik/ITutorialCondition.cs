/*
 * A tutorial condition that is set up through Initalize with a component, checked through IsValid
 * and then consumed.
 */
using UnityEngine;

namespace GalvaVik
{
	public interface ITutorialCondition
	{
		bool IsValid { get; }
		void Initalize (Component component);
		void Consume ();
	}
}

/*
 * Callback reporting a stat's id and type with its old and new amounts.
 */
using UnityEngine;

namespace Sticky.Utils.Tracking
{
	public delegate void StatChangedHandler(string id, string type, float oldAmount, float newAmount);

}

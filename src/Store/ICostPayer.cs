/*
 * Pays a typed cost, returning a Unity YieldInstruction and reporting a TransactionResult to the
 * callback.
 */
using UnityEngine;

namespace Store
{
	public interface ICostPayer<T> where T : ICost
	{
		YieldInstruction AttemptPayCost(T cost,System.Action<TransactionResult> callback);
	}
}

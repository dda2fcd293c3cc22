/*
 * Tells the whole game that something failed, with the errors gathered in a transaction result.
 */
using Sticky.Utils;
using Store;

namespace ErrorHandling
{
	public class ErrorEvent : IEvent
	{
		public readonly TransactionResult errorData;

		public ErrorEvent(TransactionResult errorData)
		{
			this.errorData = errorData;
		}
	}
}

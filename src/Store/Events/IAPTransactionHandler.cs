/*
 * Callback for an in-app purchase, giving the store identifier and TransactionResult.
 */
namespace Store.Events
{
	public delegate void IAPTransactionHandler(string storeIdentifier, TransactionResult errorData);
}

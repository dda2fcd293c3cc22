/*
 * Callback that receives a TransactionResult as its error data.
 */
namespace Store
{
    public delegate void ErrorHandler(TransactionResult errorData);
}

/*
 * Contract for objects that raise an ErrorEvent carrying TransactionResult error data.
 */
namespace Store
{
    public interface IErrorThrower
    {
		event ErrorHandler ErrorEvent;
    }
}

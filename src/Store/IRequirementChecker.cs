/*
 * Checks a typed requirement synchronously, returning its TransactionResult.
 */
namespace Store
{
	public interface IRequirementChecker<T> where T : IRequirement
	{
		TransactionResult PerformCheck(T requirement);
	}
}

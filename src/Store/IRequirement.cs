/*
 * What a buyer must hold for a tier of a transaction to be bought, without giving it up.
 */
namespace Store
{
	public interface IRequirement
	{
	}
}

/*
 * What a tier of a transaction asks the buyer to give up.
 */
namespace Store
{
	public interface ICost
	{
	}
}

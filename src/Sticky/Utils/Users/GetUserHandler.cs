/*
 * Callback for a single user lookup, giving a success flag and the user.
 */
namespace Sticky.Utils.Users
{
	public delegate void GetUserHandler(bool success, IUser user);
}

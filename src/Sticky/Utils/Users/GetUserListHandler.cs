/*
 * Callback for a user list lookup, giving a success flag and the users.
 */
using System.Collections.Generic;

namespace Sticky.Utils.Users
{
	public delegate void GetUserListHandler(bool success, List<IUser> users);
}

/*
 * User service where GetCurrentUser, GetUser and GetPlayingFriends answer through callbacks, and a
 * flag on each can bypass the cache. Paired GetCached methods return cached data directly, without
 * a callback.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Sticky.Utils.Users
{
	public delegate void InviteFriendsHandler(bool success, List<String> invitedFriends);

    public interface IUserService : IService
    {
		Boolean HasCurrentUser { get; }

		void GetCurrentUser(GetUserHandler callback, bool ignoreCache = false);
		
		IUser GetCachedCurrentUser();

		void GetUser(String userID, GetUserHandler callback, bool ignoreCache = false);
		
		IUser GetCachedUser(String userID);

        void GetPlayingFriends(GetUserListHandler callback, bool ignoreCache = false);

        List<IUser> GetCachedPlayingFriends();

        void InviteFriends(InviteFriendsHandler callback);

		/// <summary>
		/// Only ID, first name and avatar URL are required; the other fields default to empty
		/// strings or false.
		/// </summary>
		IUser GetCachedUserOrCreateNewUser (string userID, string firstName, string avatarURL, string lastName = "", string gender = "", string email = "", bool isYou = false, bool isFriend = false);
    }
}

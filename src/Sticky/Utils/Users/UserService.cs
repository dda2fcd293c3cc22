/*
 * The base of the user services: keeps every player it has met by id (a newer copy of a known
 * player updates the kept one), and the signed-in player, who is saved to userData so that the next
 * start knows them before any request. A cached answer is given at once unless the caller asks to
 * ignore the cache; otherwise the service's own Perform... asks its backend. The signed-in player
 * is forgotten when a LoginService logs out.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Data;

namespace Sticky.Utils.Users
{
	public abstract class UserService : IUserService
	{
		private readonly IDataContainer userData;
		private readonly LocalDataManager localDataManager;
		private readonly Dictionary<string, IUser> users = new Dictionary<string, IUser>();
		private IUser currentUser;
		private List<IUser> playingFriends;

		protected UserService(GlobalEvents globalEvents, IDataContainer userData, LocalDataManager localDataManager)
		{
			this.userData = userData;
			this.localDataManager = localDataManager;
			globalEvents.Subscribe<LoginService.LoggedOutEvent>(e => SetCurrentUser(null));

			if (userData.ContainsKey("id"))
			{
				currentUser = GetCachedUserOrCreateNewUser(userData.GetString("id", null), userData.GetString("firstName", ""), userData.GetString("avatarURL", ""), userData.GetString("lastName", ""), userData.GetString("gender", ""), userData.GetString("email", ""), true);
			}
		}

		public Boolean HasCurrentUser
		{
			get { return currentUser != null; }
		}

		public void GetCurrentUser(GetUserHandler callback, bool ignoreCache = false)
		{
			if (currentUser != null && !ignoreCache)
			{
				callback(true, currentUser);
				return;
			}
			PerformGetCurrentUser((success, user) =>
			{
				SetCurrentUser(success ? user : null);
				callback(success, currentUser);
			});
		}

		public IUser GetCachedCurrentUser()
		{
			return currentUser;
		}

		public void GetUser(String userID, GetUserHandler callback, bool ignoreCache = false)
		{
			callback(users.ContainsKey(userID), GetCachedUser(userID));
		}

		public IUser GetCachedUser(String userID)
		{
			IUser user;
			users.TryGetValue(userID, out user);
			return user;
		}

		public void GetPlayingFriends(GetUserListHandler callback, bool ignoreCache = false)
		{
			if (playingFriends != null && !ignoreCache)
			{
				callback(true, playingFriends);
				return;
			}
			PerformGetPlayingFriends((success, friends) =>
			{
				if (success)
				{
					playingFriends = friends.ConvertAll(Keep);
				}
				callback(success, success ? playingFriends : null);
			});
		}

		public List<IUser> GetCachedPlayingFriends()
		{
			return playingFriends;
		}

		public IUser GetCachedUserOrCreateNewUser(string userID, string firstName, string avatarURL, string lastName = "", string gender = "", string email = "", bool isYou = false, bool isFriend = false)
		{
			return GetCachedUser(userID) ?? Keep(new User(firstName, lastName, gender, avatarURL, userID, email, isYou, isFriend));
		}

		public void RenameCurrentUser(string name, Action<bool> callback)
		{
			GetCurrentUser((found, user) =>
			{
				if (!found)
				{
					callback(false);
					return;
				}
				PerformRenameUser(user, name, (success, renamed) =>
				{
					if (success)
					{
						SetCurrentUser(renamed);
					}
					callback(success);
				});
			});
		}

		public abstract void InviteFriends(InviteFriendsHandler callback);

		protected abstract void PerformGetCurrentUser(GetUserHandler callback);

		protected abstract void PerformGetPlayingFriends(GetUserListHandler callback);

		protected abstract void PerformRenameUser(IUser user, string name, GetUserHandler callback);

		private IUser Keep(IUser user)
		{
			IUser kept;
			if (users.TryGetValue(user.ID, out kept))
			{
				kept.Aggregate(user);
				return kept;
			}
			users[user.ID] = user;
			return user;
		}

		private void SetCurrentUser(IUser user)
		{
			currentUser = user == null ? null : Keep(user);
			userData.Clear();
			if (currentUser != null)
			{
				currentUser.Save(userData);
			}
			localDataManager.Save();
		}
	}
}

/*
 * What a sign-in provider hands back: the player's id with the provider, the access token and when
 * it runs out, and the player's picture once loaded.
 */
using System;
using UnityEngine;

namespace Sticky.Utils.Users
{
	public class AuthenticationData : IAuthenticationData
	{
		public AuthenticationData(string userID, string accessToken, DateTime accessTokenExpirationTime)
		{
			UserID = userID;
			AccessToken = accessToken;
			AccessTokenExpirationTime = accessTokenExpirationTime;
		}

		public string UserID { get; private set; }

		public string AccessToken { get; private set; }

		public DateTime AccessTokenExpirationTime { get; private set; }

		public Texture2D UserPicture { get; set; }
	}
}

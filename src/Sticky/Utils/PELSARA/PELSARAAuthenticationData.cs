/*
 * Authentication data for a PELSARA session. The player and session id are read from JSON and also
 * serialized by Unity, while the profile picture is kept only in memory. UserID is null when no
 * user is set. The token expiry is always DateTime.MaxValue, so the token never expires by time.
 */
using System;
using UnityEngine;
using static Sticky.Utils.JSON;

namespace Sticky.Utils.PELSARA
{
    [Serializable]
    public class PELSARAAuthenticationData
		: Sticky.Utils.Users.IAuthenticationData
    {
		[JsonName("player")]
        [SerializeField]
        private PELSARAUser user = default(PELSARAUser);

		[JsonName("session_id")]
        [SerializeField]
        private string accessToken = default(string);

        private Texture2D profileImage = default(Texture2D);
    

		#region Properties

		public PELSARAUser User
        {
			get { return user; }
			set
			{
				user = value;
			}
        }

        public string UserID
        {
			get { return (User == null) ? null : User.ID;}
        }

        public string AccessToken
        {
            get { return accessToken; }
            set { accessToken = value; }
        }


		public DateTime AccessTokenExpirationTime
        {
			get { return DateTime.MaxValue; }
        }
 
		public Texture2D UserPicture
        {
			get { return profileImage; }
			set
			{
				profileImage = value;
			}
        }

		#endregion

		public PELSARAAuthenticationData() { }

		public PELSARAAuthenticationData(PELSARAUser user, string accessToken, Texture2D image)
		{
			User = user;
			AccessToken = accessToken;
			UserPicture = image;
		}
    }
}

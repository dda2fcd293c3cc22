/*
 * Read-only login data: user ID, access token and its expiry time, plus a settable picture
 * texture.
 */
using System;
using UnityEngine;

namespace Sticky.Utils.Users
{
    public interface IAuthenticationData
    {
        string UserID { get; }
        string AccessToken { get; }
        DateTime AccessTokenExpirationTime { get; }
        Texture2D UserPicture { get; set; }
    }
}

// Stand-in for the Facebook SDK's FB, AccessToken and login result: no network; Init completes on the next frame, and sign-in answers with a local test user's token.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string TestUserId = "local-test-user";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.Now; }
        }

        public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, string authResponse, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
        {
            Debug.Log("[FB] Init app " + appId);
            SdkCallbacks.Send(() =>
            {
                IsInitialized = true;
                onInitComplete();
            });
        }

        /// <summary>
        /// The permissions are ignored and login always succeeds as the test user. The real SDK
        /// asks the player through Facebook's login, which can be cancelled or fail.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            SdkCallbacks.Send(() =>
            {
                AccessToken.CurrentAccessToken = new AccessToken(TestUserId + "-token", TestUserId, DateTime.Now.AddDays(60));
                Debug.Log("[FB] Logged in as " + TestUserId);
                callback(new LoginResult(AccessToken.CurrentAccessToken));
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, DateTime expirationTime)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public DateTime ExpirationTime { get; private set; }
    }

    internal class LoginResult : ILoginResult
    {
        public LoginResult(AccessToken accessToken)
        {
            AccessToken = accessToken;
            ResultDictionary = new Dictionary<string, object> { { "user_id", accessToken.UserId }, { "access_token", accessToken.TokenString } };
        }

        public AccessToken AccessToken { get; private set; }

        public string Error
        {
            get { return null; }
        }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult
        {
            get { return null; }
        }

        public bool Cancelled
        {
            get { return false; }
        }
    }

    internal interface IFacebook
    {
    }

    internal interface IFacebookCallbackHandler
    {
    }

    public interface IAppInviteResult : IResult
    {
    }
}

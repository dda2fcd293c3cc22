/*
 * Signs a player in and out through the Facebook SDK and keeps the resulting user ID, access token
 * and expiry as authentication data. Login and logout each store their callback in a field that
 * also serves as a busy flag. A second call while one is pending is refused, and the field is
 * cleared just before the callback runs. If the SDK is not yet initialized, both operations first
 * ask the initialization service to initialize it and carry on from its completion handler. SDK
 * login results pass through FacebookLoginHandler into FinishLogin, which records the data and
 * fires the stored callback.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Users;
using UnityEngine;
using Facebook.Unity;

namespace Sticky.Utils.Facebook
{
    public class FacebookLoginService : LoginService
    {
        FacebookSDKInitializationService facebookInitializationService;
        /// <summary>
        /// Data from the most recent login attempt. It is replaced on every finished login, even a
        /// failed one, and set to null on logout.
        /// </summary>
        IAuthenticationData authenticationData;
        /// <summary>
        /// Read permissions requested at login. This is null when the constructor was given none.
        /// </summary>
        readonly List<string> loginScope;
        /// <summary>
        /// Pending login callback. It is non-null only while a login is in progress, and both
        /// PerformLogin and PerformLogout check it.
        /// </summary>
        LoginCallback loginCallback;
        /// <summary>
        /// Pending logout callback. It is non-null only while a logout is in progress.
        /// </summary>
        LogoutCallback logoutCallback;
        
        public FacebookLoginService(GlobalEvents globalEvents, FacebookSDKInitializationService facebookInitializationService, List<string> loginScope = null)
            : base(globalEvents)
        {
            if (globalEvents == null)
            {
                throw new ArgumentNullException("globalEvents");
            }

            if (facebookInitializationService == null)
            {
                throw new ArgumentNullException("facebookInitializationService");
            }

            this.facebookInitializationService = facebookInitializationService;
            this.loginScope = loginScope;
        }

        public override string Name
        {
            get { return "Facebook"; }
        }

        // Facebook login is available unless it has been disabled through the
        // "disable_facebook" setting.
        public override bool IsAvailable
        {
            get
            {
                // The setting is read on every access with false as its default, so login stays
                // available unless the setting is present and true.
                var localizedBool = new global::Sticky.Utils.Localization.LocalizationService.LocalizedBool("settings", "disable_facebook", false);
                return !localizedBool.Value;
            }
        }

        // Determines if the Facebook SDK currently holds a logged in session.
        public override bool IsLoggedIn
        {
            get
            {
                return FB.IsLoggedIn;
            }
        }

        /// <summary>
        /// The checks run in order. A disabled service answers through the callback, while a
        /// pending login or an existing session throws, so callers must wait for earlier logins and
        /// log out before retrying.
        /// </summary>
        protected override void PerformLogin(LoginCallback callback)
        {
            if (callback == null)
            {
                throw new NullReferenceException("callback cannot be null.");
            }

            if (!IsAvailable)
            {
                callback(false, "Facebook disabled in settings.", null);
                return;
            }

            if (loginCallback != null)
            {
                throw new InvalidOperationException("Cannot PerformLogin multiple times simultaneously - please wait for the previous to finish.");
            }

            if (IsLoggedIn)
            {
                throw new InvalidOperationException("Already logged in! Please LogOut() first");
            }

            // Stored before any SDK call so the asynchronous handlers can find it, and so that
            // later calls are refused from here on.
            loginCallback = callback;

            if (facebookInitializationService.IsInitialized)
            {
                Debug.Log(GetType().Name + ": Logging in to Facebook with scope: " + loginScope);
                FB.LogInWithReadPermissions(loginScope, FacebookLoginHandler);
            }
            else
            {
                // Login continues in OnSDKInitializedOnLogin once initialization reports back.
                facebookInitializationService.Initialize(OnSDKInitializedOnLogin);
            }
        }
        
        void OnSDKInitializedOnLogin(bool success)
        {
            if (success)
            {
                Debug.Log(GetType().Name + ": Logging in to Facebook with scope: " + loginScope);
                FB.LogInWithReadPermissions(loginScope, FacebookLoginHandler);
            }
            else
            {
                // Fails with an empty ID and token and DateTime.MinValue, the same shape used for
                // every failed login.
                FinishLogin(false, "NOT_INITIALIZED", string.Empty, string.Empty, DateTime.MinValue);
            }
        }


        // Logs the user out of the login service
        protected override void PerformLogout(LogoutCallback callback)
        {
            // Unlike login, invalid calls here are only logged, and the callback is never invoked.
            if (callback == null)
            {
                Debug.LogError("callback cannot be null.");
                return;
            }

            if (logoutCallback != null)
            {
                Debug.LogError("Cannot PerformLogout multiple times simultaneously - please wait for the previous to finish.");
                return;
            }

            // A pending login also blocks logout, and the call returns without invoking the
            // callback.
            if (loginCallback != null)
            {
                Debug.LogError("Attempting to log out while logging in!");
                return;
            }

            logoutCallback = callback;

            if (facebookInitializationService.IsInitialized)
            {
                FinishLogout();
            }
            else
            {
                facebookInitializationService.Initialize(OnSDKInitializedOnLogout);
            }
        }

        void OnSDKInitializedOnLogout(bool success)
        {
            if (success)
            {
                FinishLogout();
            }
            else
            {
                // The field is cleared before the callback runs, so the callback itself can start
                // another logout.
                var logoutCb = logoutCallback;
                logoutCallback = null;
                logoutCb(false, "NOT_INITIALIZED", authenticationData);
            }
        }

        protected override void PerformUserAuth(LoginCallback callback)
        {
            // Facebook doesn't have authorization like Game Center and Google Play does.
            callback = null;
        }

        void FinishLogout()
        {
            FB.LogOut();
            // Cleared before the callback, so a successful logout always reports null
            // authentication data.
            authenticationData = null;

            var logoutCb = logoutCallback;
            logoutCallback = null;
            logoutCb(true, "NULL", authenticationData);
        }

        void FacebookLoginHandler(global::Facebook.Unity.IResult result)
        {
            // There are three outcomes. An SDK error is passed on as the error type. No session
            // and no error is reported as USER_CANCELLED. Otherwise the current access token
            // supplies the ID, token and expiry.
            if (result.Error != null)
            {
                FinishLogin(false, result.Error, string.Empty, string.Empty, DateTime.MinValue);
            }
            else if (!FB.IsLoggedIn)
            {
                var error = "USER_CANCELLED";
                FinishLogin(false, error, string.Empty, string.Empty, DateTime.MinValue);
            }
            else
            {
                FinishLogin(true, "NULL", AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, AccessToken.CurrentAccessToken.ExpirationTime);
            }
        }

        void FinishLogin(bool success, string errorType, string userID, string accessToken, DateTime accessTokenExpirationTime)
        {
            // The token value is never logged, only whether one exists.
            Debug.Log(GetType().Name + ": Finished login with success: " + success + ", errorType: " + errorType + ", userID: " + userID + ", accessToken: " + (string.IsNullOrEmpty(accessToken) ? "none" : "***") + ", accessTokenExpirationTime: " + accessTokenExpirationTime);

            // Also built for failures, so after a failed login authenticationData holds an empty
            // ID and token rather than the earlier data.
            authenticationData = new AuthenticationData(userID, accessToken, accessTokenExpirationTime);

            PerformLoginCallback(success, errorType, authenticationData);
        }

        void PerformLoginCallback(bool success, string errorType, IAuthenticationData authenticationData)
        {
            // Copying to a local and clearing the field before invoking lets the callback start a
            // new login without hitting the simultaneous-login check.
            var loginCb = loginCallback;
            loginCallback = null;
            loginCb(success, errorType, authenticationData);
        }
    }
}

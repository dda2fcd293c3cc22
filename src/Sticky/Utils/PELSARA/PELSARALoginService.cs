/*
 * Signs the player in to the PELSARA backend, either by resuming a session id kept in PlayerPrefs or
 * by logging in through a wrapped provider and posting its access token to "players". Both paths
 * then check the app registration at "apps/{id}" and register if needed, ending in CompleteLogin
 * or AbortLogin. The SessionId setter keeps PlayerPrefs and the Web session header in step.
 * loginCallback and checkCallback are held across the asynchronous responses and each is cleared
 * around its call, so it runs at most once; LoggedInEvent or LoginFailedEvent fire after them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using static Sticky.Utils.JSON;
using Sticky.Utils.Users;

using BaseAuthenticationDataStruct = System.Collections.Generic.Dictionary<string, object>;

namespace Sticky.Utils.PELSARA
{
    public class PELSARALoginService : LoginService
    {
        /// <summary>
        /// PlayerPrefs key under which the session id outlives an app restart.
        /// </summary>
        const string SESSION_ID_STORAGE_KEY = "__sid";
        const string SESSION_HEADER_KEY        = "X-Session";

        readonly string pelsaraAppId;

        /// <summary>
        /// Does the first, third-party login; its lowercased Name is sent as the login "type", and
        /// its availability is this service's availability.
        /// </summary>
        ILoginService authenticationProvider;
        /// <summary>
        /// loginCallback is set by PerformLogin and PerformUserAuth, checkCallback by CheckLogin.
        /// The same response handlers answer both, so a single response can satisfy both.
        /// </summary>
        LoginCallback loginCallback;
        LoginCallback checkCallback;

        /// <summary>
        /// Set from the login response or rebuilt on resume, and handed to callbacks on success;
        /// cleared on abort and logout.
        /// </summary>
        IAuthenticationData authenticationData;
        bool isLoggedIn;

        public event Action LoggedInEvent;
        public event Action LoginFailedEvent;

        public override string Name
        {
            get { return "PELSARA"; }
        }

        public override bool IsAvailable
        {
            get { return authenticationProvider.IsAvailable; }
        }

        public override bool IsLoggedIn
        {
            get { return isLoggedIn; }
        }

        /// <summary>
        /// Reading gives null when nothing is stored. Setting null or empty deletes the key and
        /// clears the header, which is how abort and logout drop the session.
        /// </summary>
        public string SessionId
        {
            get { return PlayerPrefs.GetString(SESSION_ID_STORAGE_KEY, null); }
            private set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Debug.Log("********** PELSARA deletes key: __sid");
                    PlayerPrefs.DeleteKey(SESSION_ID_STORAGE_KEY);
                    Web.SetSessionHeader(SESSION_HEADER_KEY, null);
                }
                else
                {
                    PlayerPrefs.SetString(SESSION_ID_STORAGE_KEY, value);
                    Web.SetSessionHeader(SESSION_HEADER_KEY, value);
                }
            }
        }

        public PELSARALoginService(string pelsaraAppId, ILoginService authenticationProvider, GlobalEvents globalEvents) : base(globalEvents)
        {
            if (authenticationProvider is PELSARALoginService)
            {
                throw new ArgumentException("AuthenticationProvider for PELSARALogin cannot be an PELSARALogin service.");
            }

            this.pelsaraAppId = pelsaraAppId;
            this.authenticationProvider = authenticationProvider;

            // Restore persisted session from previous application run
            Web.SetSessionHeader(SESSION_HEADER_KEY, SessionId);
        }



        #region Login

        /// <summary>
        /// With no stored session the flow is provider login, then OnProviderLoginResponse;
        /// otherwise players/me, then OnPELSARALoadUserResponse. If the backend rejects a stale id
        /// while not logged in, AbortLogin clears it, so the next login goes through the provider.
        /// </summary>
        protected override void PerformLogin(LoginCallback callback)
        {
            loginCallback = callback;

            // If session is not stored, authenticate with the given authentication provider
            if (string.IsNullOrEmpty(SessionId))
            {
                Log(string.Format("Starting login with {0}...", authenticationProvider.Name));
                authenticationProvider.Login(OnProviderLoginResponse);
            }
            // Otherwise try to resume session
            else
            {
                Log("Session id found. Resuming session...");
                Web.Invoke<PELSARAApiResponse<PELSARAUser>>("players/me", null, OnPELSARALoadUserResponse);
            }
        }

        /// <summary>
        /// Completes at once with whatever authenticationData holds and makes no request; if
        /// nothing was loaded, the callback gets success with null data.
        /// </summary>
        protected override void PerformUserAuth(LoginCallback callback)
        {
            loginCallback = callback;
            CompleteLogin();
        }

        /// <summary>
        /// Without a stored session this answers false synchronously. Otherwise the full resume
        /// path runs, so a successful check also sets isLoggedIn and raises LoggedInEvent.
        /// </summary>
        public void CheckLogin(LoginCallback callback)
        {
            if (!string.IsNullOrEmpty(SessionId))
            {
                checkCallback = callback;
                Web.Invoke<PELSARAApiResponse<PELSARAUser>>("players/me", null, OnPELSARALoadUserResponse);
            }
            else
            {
                callback(false, null, null);
            }
        }

        /// <summary>
        /// Called on both success and failure paths; clears the callback before invoking it so a
        /// later response cannot call it again.
        /// </summary>
        void CheckCallback(bool success, string error, IAuthenticationData data)
        {
            if (checkCallback != null)
            {
                LoginCallback callback = checkCallback;
                checkCallback = null;

                callback(success, error, data);
            }
        }

        /// <summary>
        /// Local state is cleared before the provider is asked to log out, so the stored id and
        /// header are gone whatever the provider reports.
        /// </summary>
        protected override void PerformLogout(LogoutCallback callback)
        {
            Log("Logout.");

            isLoggedIn = false;
            SessionId = null;
            authenticationData = null;

            authenticationProvider.Logout(callback);
        }


        /// <summary>
        /// On success this POSTs to "players" with "type" set to the lowercased provider name (a
        /// provider named "Google" sends "google") and "data" set to the provider's access token.
        /// </summary>
        void OnProviderLoginResponse(bool success, string errorType, IAuthenticationData providerAuthentication)
        {
            if (success)
            {
                Log("Login with authentication provider complete. Starting PELSARA API login...");

                var path = "players";

                var data = new BaseAuthenticationDataStruct();
                data.Add("type", authenticationProvider.Name.ToLower());
                data.Add("data", providerAuthentication.AccessToken);

                Web.Invoke<PELSARAApiResponse<PELSARAAuthenticationData>>(path, data, OnPELSARALoginResponse, Web.RequestMethod.POST);
            }
            else
            {
                Log("Unable to login with authentication provider. Login aborted.", true);
                AbortLogin(errorType);
            }
        }

        /// <summary>
        /// The returned access token becomes the session id. Through the setter it is also put in
        /// the header that the following apps/ request carries.
        /// </summary>
        void OnPELSARALoginResponse(Web.ResponseCode code, PELSARAApiResponse<PELSARAAuthenticationData> response)
        {
            if (code == Web.ResponseCode.OK)
            {
                authenticationData = response.Data;
                SessionId = authenticationData.AccessToken;
                Log("User session created. Verifying app registration...");
                VerifyApplicationRegistration();
            }
            else
            {
                Log("Unable to login user with API. Login aborted.", true);
                AbortLogin(Web.lastParsedText);
            }
        }

        /// <summary>
        /// Shared by PerformLogin and CheckLogin. On OK it rebuilds the auth data from the loaded
        /// user plus the stored session id.
        /// </summary>
        void OnPELSARALoadUserResponse(Web.ResponseCode code, PELSARAApiResponse<PELSARAUser> response)
        {
            Debug.Log("DATA: " + code);

            if (code == Web.ResponseCode.OK)
            {
                authenticationData = new PELSARAAuthenticationData(response.Data, SessionId, null);
                Log("PELSARA session resumed. Verifying app registration...");
                VerifyApplicationRegistration();
            }
            else
            {
                // if user was already logged in, and only network connection failed (but the PELSARA session
                // could still be valid), don't abort the session, just report the failure to the callbacks

                if (isLoggedIn)
                {
                    // When the request came from CheckLogin, loginCallback is normally null and
                    // only checkCallback hears of the failure. Unlike AbortLogin, the kept
                    // authenticationData is passed along.
                    if (code == Web.ResponseCode.NO_NETWORK_CONNECTION || code == Web.ResponseCode.UNABLE_TO_CONNECT_TO_SERVER)
                    {
                        LoginCallback callback = loginCallback;
                        loginCallback = null;

                        if (callback != null)
                        {
                            callback(false, Web.lastParsedText, null);
                        }

                        CheckCallback(false, Web.lastParsedText, authenticationData);

                        return;
                    }
                    // Logs out through the base Logout with an empty callback and returns without
                    // AbortLogin. The pending callbacks are answered; LoginFailedEvent is not fired
                    // on this path.
                    if (code == Web.ResponseCode.INTERNAL_ERROR)
                    {
                        LoginCallback callback = loginCallback;
                        loginCallback = null;
                        Logout(EmptyCallBack);

                        if (callback != null)
                        {
                            callback(false, Web.lastParsedText, null);
                        }

                        CheckCallback(false, Web.lastParsedText, null);
                        return;
                    }
                }

                // Reached on any failure while not logged in, or on other error codes while logged
                // in; the stored session is dropped.
                Log("Unable to resume PELSARA session. Login aborted.", true);
                AbortLogin(Web.lastParsedText);
            }
        }

        /// <summary>
        /// Asks whether the current session's player is registered with pelsaraAppId; a Data value of
        /// true means registered.
        /// </summary>
        void VerifyApplicationRegistration()
        {
            Web.Invoke<PELSARAApiResponse<bool>>(string.Format("apps/{0}", pelsaraAppId), null, OnAppVerifcationResponse);
        }

        /// <summary>
        /// A Data value of true or a null response completes the login. A Data value of false, or
        /// any non-OK code, goes on to the register call.
        /// </summary>
        void OnAppVerifcationResponse(Web.ResponseCode code, PELSARAApiResponse<bool> response)
        {
            if (code == Web.ResponseCode.OK)
            {
                if (response != null)
                {
                    if (response.Data)
                    {
                        Log("User already registered with application. Login complete.");
                        CompleteLogin();
                    }
                    else
                    {
                        Log("User not yet registered to application. Starting app registration...");
                        Web.Invoke(string.Format("apps/{0}/register", pelsaraAppId), null, OnAppRegistrationResponse);
                    }
                }
                else
                {
                    Log("User already registered with application. Login complete.");
                    CompleteLogin();
                }
            }
            else
            {
                Log("Something wrong with the web");
                Web.Invoke(string.Format("apps/{0}/register", pelsaraAppId), null, OnAppRegistrationResponse);
            }
        }

        /// <summary>
        /// The registration result alone decides between completion and abort.
        /// </summary>
        void OnAppRegistrationResponse(Web.ResponseCode code)
        {
            if (code == Web.ResponseCode.OK)
            {
                Log("App registration successful. Login complete.");
                CompleteLogin();
            }
            else
            {
                Log("Unable to register user with application. Login aborted.", true);
                AbortLogin(Web.lastParsedText);
            }
        }
        /// <summary>
        /// State is cleared before anyone is notified, so listeners already see a logged-out
        /// service. checkCallback therefore receives the just-nulled authenticationData.
        /// </summary>
        void AbortLogin(string error)
        {
            isLoggedIn = false;

            authenticationData = null;
            SessionId = null;

            LoginCallback callback = loginCallback;
            loginCallback = null;
            if (callback != null)
            {
                callback(false, error, null);
            }

            CheckCallback(false, error, authenticationData);

            if (LoginFailedEvent != null)
            {
                LoginFailedEvent();
            }
        }


        /// <summary>
        /// Order is flag, loginCallback, checkCallback, then the event, so callbacks run before
        /// event subscribers.
        /// </summary>
        void CompleteLogin()
        {
            isLoggedIn = true;

            LoginCallback callback = loginCallback;
            loginCallback = null;
            if (callback != null)
            {
                callback(true, null, authenticationData);
            }

            CheckCallback(true, null, authenticationData);

            if (LoggedInEvent != null)
            {
                LoggedInEvent();
            }
        }

        void EmptyCallBack(bool success, string errorType, IAuthenticationData authenticationData)
        { }

        /// <summary>
        /// Error messages go to Debug.LogWarning, not LogError.
        /// </summary>
        static void Log(string message, bool isError = false)
        {
            message = string.Format("[PELSARALoginService] {0}", message);

            if (isError)
            {
                Debug.LogWarning(message);
            }
            else
            {
                Debug.Log(message);
            }
        }

        #endregion
    }
}

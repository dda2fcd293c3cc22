/*
 * A UserService that gets the current user by logging in through the injected login service, and
 * renames a user with a PUT to players/{id}. Friend invites and playing-friend lookups report
 * failure at once. Each async operation keeps its caller's callback in a field until its response
 * handler runs and clears it.
 */
using UnityEngine;
using Sticky.Utils.Users;
using Sticky.Utils.Services;
using Sticky.Utils.Data;
using Sticky.Utils.Facebook;
using System.Collections.Generic;

namespace Sticky.Utils.PELSARA
{
    public class PELSARAUserService : UserService
    {

        /// <summary>
        /// Availability is taken directly from the login service.
        /// </summary>
        public bool IsAvailable => loginService.IsAvailable;

        private ILoginService loginService;

        public PELSARAUserService(ILoginService loginService, GlobalEvents globalEvents, IDataContainer userData, LocalDataManager localDataManager) : base(globalEvents, userData, localDataManager)
        {
            this.loginService = loginService;
        }
        
        public override void InviteFriends(InviteFriendsHandler callback)
        {
            callback(false, null);
        }

        private GetUserHandler getUserCallback;

        protected override void PerformGetCurrentUser(GetUserHandler callback)
        {
            // A request already in flight makes this call return without ever invoking the new
            // callback.
            if (getUserCallback != null)
            {
                Debug.LogWarning("Already getting current user.");
                return;
            }
            getUserCallback = callback;
            loginService.Login(OnLoginResponse);
        }

        protected override void PerformGetPlayingFriends(GetUserListHandler callback)
        {
            callback(false, null);
        }

        private void OnLoginResponse(bool success, string errorType, IAuthenticationData authenticationData)
        {
            IUser user = null;
            if(success && authenticationData!= null)
            {
                // The cast requires the login service to deliver PELSARAAuthenticationData; any
                // other type throws.
                var data = (PELSARAAuthenticationData)authenticationData;
                user = data.User.ToUser(true);
            }
            // Runs on failure too, with a null user; clearing afterwards lets the next
            // PerformGetCurrentUser start a login.
            getUserCallback(success, user);
            getUserCallback = null;
        }

        private GetUserHandler renameCallback;

        protected override void PerformRenameUser(IUser user, string name, GetUserHandler callback)
        {
            renameCallback = callback;
            Debug.LogFormat("<color=yellow>[PELSARAUserService] Renaming user...</color>");
            // For a user with ID "42", the path is "players/42"; the picture is always sent empty.
            string path = string.Format("players/{0}", user.ID);
            var parameters = new Dictionary<string, object>
            {
                { "name", name },
                { "picture", string.Empty },
            };
            Web.Invoke<PELSARAApiResponse<PELSARAUser>>(path, parameters, OnRenameResponse, Web.RequestMethod.PUT, null);
        }

        private void OnRenameResponse(Web.ResponseCode code, PELSARAApiResponse<PELSARAUser> response)
        {
            Debug.LogFormat("<color=yellow>[PELSARAUserService] Rename {0}</color>", code);
            if (renameCallback != null)
            {
                // An OK code with null Data still counts as failure, so the callback gets false
                // and null.
                bool success = code == Web.ResponseCode.OK && response != null && response.Data != null;
                renameCallback(success, success ? response.Data.ToUser(true) : null);
                renameCallback = null;
            }
        }
    }
}

/*
 * Login provider service that reports its name, availability and logged-in state, and logs in or
 * out asynchronously. Both operations report through callbacks that carry a success flag, an error
 * type string and the authentication data.
 */
using System;
using Sticky.Utils.Services;

namespace Sticky.Utils.Users
{
    public delegate void LoginCallback(bool success, String errorType, IAuthenticationData authenticationData);

	public delegate void LogoutCallback(bool success, String errorType, IAuthenticationData authenticationData);

    public interface ILoginService : IService
    {
        String Name { get; }

		Boolean IsAvailable { get; }

        Boolean IsLoggedIn { get; }

        void Login(LoginCallback callback);

		void Logout(LogoutCallback callback);
    }

    public static class LoginServiceErrorTypes {
        public const string CANCELLED = "CANCELLED";
    }
}

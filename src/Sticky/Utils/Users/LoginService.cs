/*
 * The base of the sign-in services (Facebook, the PELSARA backend): Login and Logout hand over to
 * the service's own PerformLogin and PerformLogout, and a logout is announced on GlobalEvents with a
 * LoggedOutEvent, so that what was kept of the signed-in player can be let go.
 */
namespace Sticky.Utils.Users
{
	public abstract class LoginService : ILoginService
	{
		public class LoggedOutEvent : IEvent
		{
		}

		private readonly GlobalEvents globalEvents;

		protected LoginService(GlobalEvents globalEvents)
		{
			this.globalEvents = globalEvents;
		}

		public abstract string Name { get; }

		public abstract bool IsAvailable { get; }

		public abstract bool IsLoggedIn { get; }

		public void Login(LoginCallback callback)
		{
			PerformLogin(callback);
		}

		public void Logout(LogoutCallback callback)
		{
			PerformLogout(callback);
			globalEvents.Invoke(new LoggedOutEvent());
		}

		protected abstract void PerformLogin(LoginCallback callback);

		protected abstract void PerformLogout(LogoutCallback callback);

		protected abstract void PerformUserAuth(LoginCallback callback);
	}
}

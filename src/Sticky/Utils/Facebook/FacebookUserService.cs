/*
 * A class whose only member is an empty public constructor.
 */
using Facebook.Unity;
using static Sticky.Utils.JSON;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Logger = Sticky.Utils.Logger;


namespace Sticky.Utils.Facebook
{
	public class FacebookUserService
	{
        public FacebookUserService()
        {
        }
	}
}

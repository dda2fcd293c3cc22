/*
 * User profile with name, gender, avatar, ID, email and flags for you or friend, which can be
 * saved to a data container or aggregated with another user.
 */
using System;
using Sticky.Utils.Data;

namespace Sticky.Utils.Users
{
	public interface IUser
	{
		String FirstName { get; }
		String LastName { get; }
		String FullName { get; }
		String Gender { get; }
		String AvatarURL { get; }
		String ID { get; }
		String Email { get;  }
		Boolean IsYou { get; }
		Boolean IsFriend { get;}

		void Save( IDataContainer dataContainer );

		void Aggregate( IUser user );
	}
}

/*
 * A player as the user services know them: names, gender, picture URL, id, e-mail, and whether it
 * is the player of this device or a friend. Save writes the player into a data container (the keys
 * UserService reads back); Aggregate takes over what a newer copy of the same player knows.
 */
using System;
using Sticky.Utils.Data;

namespace Sticky.Utils.Users
{
	public class User : IUser
	{
		public User(string firstName, string lastName, string gender, string avatarURL, string id, string email, bool isYou, bool isFriend)
		{
			FirstName = firstName;
			LastName = lastName;
			Gender = gender;
			AvatarURL = avatarURL;
			ID = id;
			Email = email;
			IsYou = isYou;
			IsFriend = isFriend;
		}

		public String FirstName { get; private set; }
		public String LastName { get; private set; }
		public String Gender { get; private set; }
		public String AvatarURL { get; private set; }
		public String ID { get; private set; }
		public String Email { get; private set; }
		public Boolean IsYou { get; private set; }
		public Boolean IsFriend { get; private set; }

		public String FullName
		{
			get { return FirstName + " " + LastName; }
		}

		public void Save(IDataContainer dataContainer)
		{
			dataContainer.Set("id", ID);
			dataContainer.Set("firstName", FirstName);
			dataContainer.Set("lastName", LastName);
			dataContainer.Set("gender", Gender);
			dataContainer.Set("avatarURL", AvatarURL);
			dataContainer.Set("email", Email);
		}

		public void Aggregate(IUser user)
		{
			FirstName = user.FirstName;
			LastName = user.LastName;
			Gender = user.Gender;
			AvatarURL = user.AvatarURL;
			Email = user.Email;
			IsYou |= user.IsYou;
			IsFriend |= user.IsFriend;
		}
	}
}

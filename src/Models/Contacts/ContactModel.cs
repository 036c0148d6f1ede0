/*
 * A contact carries the members of UserModel and declares none of its own.
 */
using Jetty_Mobile.Models.Users;

namespace Jetty_Mobile.Models.Contacts
{
	public class ContactModel : UserModel
    {
        public ContactModel()
		{
		}
	}
}

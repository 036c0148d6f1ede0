/*
 * Presents a user record as editable account fields. Each getter and setter reads or writes the
 * wrapped UserModel directly, so edits land in BaseUser. The constructor that takes a user also
 * fills in the username from the slug, and the first and last name from the full name, wherever
 * the record leaves them empty.
 */
using Jetty_Mobile.Models.Users;
using System;

namespace Jetty_Mobile.Models.MyAccount;

public class MyAccountModel : BaseModel
{
    private UserModel _baseUser;
    public UserModel BaseUser => _baseUser;

    /// <summary>
    /// MyAccountID and UserID both map to the same user id.
    /// </summary>
    public int MyAccountID
    {
        get => _baseUser.id;
        set => _baseUser.id = value;
    }

    public int UserID
    {
        get => _baseUser.id;
        set => _baseUser.id = value;
    }


    public string UserName
    {
        get => _baseUser.username;
        set => _baseUser.username = value;
    }
    public string FullName
    {
        get => _baseUser.name;
        set => _baseUser.name = value;
    }
    public string FirstName
    {
        get => _baseUser.first_name;
        set => _baseUser.first_name = value;
    }
    public string LastName
    {
        get => _baseUser.last_name;
        set => _baseUser.last_name = value;
    }
    public string Email
    {
        get => _baseUser.email;
        set => _baseUser.email = value;
    }
    public string Phone
    {
        get => _baseUser.phone;
        set => _baseUser.phone = value;
    }
    public string SmsTextNumber
    {
        get => _baseUser.sms;
        set => _baseUser.sms = value;
    }
    public string Organization
    {
        get => _baseUser.organization;
        set => _baseUser.organization = value;
    }
    public string Position
    {
        get => _baseUser.position;
        set => _baseUser.position = value;
    }
    
    // ctors
    public MyAccountModel()
    {
        _baseUser = new UserModel();
    }
    public MyAccountModel(UserModel baseUser)
    {
        _baseUser = baseUser;

        // Copies the user id into the inherited id as well.
        id = _baseUser.id;

        // The name must not be null. The first name is its first space-separated token and the
        // last name its final one, so "Ada King Lovelace" gives "Ada" and "Lovelace". A single
        // word leaves the last name empty.
        string[] fullNameSplit = baseUser.name.Split(' ');
        string firstName = fullNameSplit[0];
        string lastName = string.Empty;
        if (fullNameSplit.Length > 1)
        {
            lastName = fullNameSplit[fullNameSplit.Length - 1];
        }

        if (string.IsNullOrEmpty(baseUser.username))
        {
            UserName = baseUser.slug;
        }

        if (string.IsNullOrEmpty(baseUser.first_name))
        {
            FirstName = firstName;
        }

        if (string.IsNullOrEmpty(baseUser.last_name))
        {
            LastName = lastName;
        }
    }
}

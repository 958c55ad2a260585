/*
 * Models for user administration views. UserAdmin is a user record with display labels and
 * validation rules. UserAdminViewModel is a creation form that carries the available roles, a new
 * user, name and password fields, and a send-email flag. The parameterless view-model constructor
 * leaves everything at its defaults, while the roles constructor pre-fills the new user and
 * enables the email flag.
 */
using Newtonsoft.Json;
using System;

namespace DALRITRO.SharedModels.Models.Admin
{
    public class UserAdmin
    {
        public Guid Id { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Username")]
		[System.ComponentModel.DataAnnotations.Required(ErrorMessage = "The username is required.")]
        public string Username { get; set; }
        
		[System.ComponentModel.DataAnnotations.Display(Name = "Email")]
		[System.ComponentModel.DataAnnotations.Required(ErrorMessage = "An email address is required.")]
		[System.ComponentModel.DataAnnotations.RegularExpression(@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?$", ErrorMessage = "The email format must be valid.")]
        public string Email { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Role")]
		[System.ComponentModel.DataAnnotations.Required(ErrorMessage = "A role is required.")]
		public string Role { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Digest")]
        public bool DigestEnabled { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Disabled")]
		public bool IsDisabled { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Approved")]
		public bool Approved { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Locked Out")]
		public bool LockedOut { get; set; }

		/// <summary>
		/// The timestamps are nullable, so an unknown value stays null instead of defaulting to the
		/// minimum date.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Display(Name = "Last Lockout")]
		public DateTimeOffset? LastLockout { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Created")]
		public DateTimeOffset? Created { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Last Login")]
		public DateTimeOffset? LastLogin { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Last Activity")]
		public DateTimeOffset? LastActivity { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Last Password Change")]
		public DateTimeOffset? LastPasswordChange { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Trial Expiry")]
		public DateTimeOffset? TrialExpiry { get; set; }

		/// <summary>
		/// This is the only UserAdmin property with a display format: day, abbreviated month and
		/// four-digit year, separated by dashes.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Display(Name = "Pack Expiry")]
		[System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "{0:dd-MMM-yyyy}")]
		public DateTimeOffset? CustomerPackExpiry { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Pack")]
		public string CustomerPackName { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "PackID")]
		public Guid? CustomerPackID { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Licence")]
		public string LicenceType { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "SignIn Type")]
		public string SignInTypeText { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Storage Manager access")]
		public bool HasStorageManagerAccess { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Last Activity IP")]
		public string LastActivityIP { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Last Activity Country")]
		public string LastActivityCountry { get; set; }

		[System.ComponentModel.DataAnnotations.Display(Name = "Unlimited API usage")]
		public bool HasUnlimitedApiUsage { get; set; }
    }

    public class UserAdminViewModel
    {
        public UserAdminViewModel() { }
        /// <summary>
        /// Gives the new user a fresh ID with Approved set and turns SendEmail on. The
        /// parameterless constructor instead leaves NewUser null and SendEmail false.
        /// </summary>
        public UserAdminViewModel(string[] allRoles)
        {
            AllRoles = allRoles;
            NewUser = new UserAdmin() { Id = Guid.NewGuid(), Approved = true };

            SendEmail = true;

        }

        /// <summary>
        /// Serializes the role array with Json.NET; when AllRoles is unset, the result is the text
        /// null.
        /// </summary>
        public string GetRolesJson()
        {
            return JsonConvert.SerializeObject(AllRoles);
        }

        public UserAdmin NewUser { get; set; }
        
		[System.ComponentModel.DataAnnotations.Display(Name = "Send Email")]
		public bool SendEmail { get; set; }




		/// <summary>
		/// First and last names are required and must be 1 to 100 characters long.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Required(ErrorMessage = "A first name is required.")]
        [System.ComponentModel.DataAnnotations.MaxLength(100)]
        [System.ComponentModel.DataAnnotations.MinLength(1)]
		[System.ComponentModel.DataAnnotations.Display(Name = "First Name")]
		public string FirstName { get; set; }

		[System.ComponentModel.DataAnnotations.Required(ErrorMessage = "A last name is required.")]
        [System.ComponentModel.DataAnnotations.MaxLength(100)]
        [System.ComponentModel.DataAnnotations.MinLength(1)]
		[System.ComponentModel.DataAnnotations.Display(Name = "Last Name")]
		public string LastName { get; set; }

		/// <summary>
		/// The password must be 6 to 100 characters long; a five-character entry fails MinLength
		/// with the custom message shown here.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Display(Name = "Password")]
		[System.ComponentModel.DataAnnotations.Required(ErrorMessage = "A password is required.")]
		[System.ComponentModel.DataAnnotations.MaxLength(100)]
		[System.ComponentModel.DataAnnotations.MinLength(6, ErrorMessage = "The password must contain at least six characters.")]
		public string NewUserPassword { get; set; }

		/// <summary>
		/// Compare finds the other property by the name in this string, so renaming NewUserPassword
		/// means updating it here. A null confirmation fails when the password is set, because the
		/// two values differ.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Display(Name = "Confirm Password")]
		[System.ComponentModel.DataAnnotations.Compare("NewUserPassword", ErrorMessage = "The password and password confirmation fields do not match.")]
		public string NewUserConfirmPassword { get; set;}

        /// <summary>
        /// Set by the roles constructor and serialized by GetRolesJson.
        /// </summary>
        public string[] AllRoles { get; set; }
    }
}

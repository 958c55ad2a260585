using System;

namespace DALRITRO.Entities.Models
{
    public class User
    {
        /// <summary>The signed-in user.</summary>
        public static User Current { get; set; }

        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime ImageLastChanged { get; set; }
        public bool IsPremiumUser { get; set; }

        /// <summary>The full name, first name then last name.</summary>
        public string Name { get { return (FirstName + " " + LastName).Trim(); } }

        /// <summary>A copy holding only the name and picture fields.</summary>
        public static User CreateBasicInfoInstance(User user)
        {
            return new User
            {
                Username = user.Username,
                FirstName = user.FirstName,
                LastName = user.LastName,
                ImageLastChanged = user.ImageLastChanged
            };
        }
    }
}

/*
 * Event argument carriers: one passes a User contact along with an HTTP status code, and the other
 * passes a UserProfile.
 */
using DALRITRO.Entities.Models;
using System;
using System.Net;

namespace DALRITRO.Entities.Models
{
    public class ContactEventArgs : EventArgs
    {
        public ContactEventArgs(User contact)
        {
            this.Contact = contact;
        }

        public User Contact { get; set; }

        /// <summary>
        /// The constructor does not set this, so it keeps its default of 0 until it is assigned.
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; }
    }

    public class ProfileEventArgs : EventArgs
    {
        public ProfileEventArgs(UserProfile profile)
        {
            this.Profile = profile;  
        }

        public UserProfile Profile { get; set; }



    }
}

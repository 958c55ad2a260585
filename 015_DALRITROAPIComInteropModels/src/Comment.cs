using System;
using System.Linq;
using DALRITRO.Entities.Models;

namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// A comment tied to a roadmap element.
    /// </summary>
    public class Comment
    {
        #region Private Properties

        /// <summary>
        /// Read-only wrapper; no member writes to the comment.
        /// </summary>
        private readonly Entities.Models.Comment _comment;

        #endregion
        
        /// <summary>
        /// Build a Comment from an Entity Framework Comment.
        /// </summary>
        /// <param name="comment">The associated Entity Framework comment.</param>
        public Comment(Entities.Models.Comment comment)
        {
            _comment = comment;
        }

        /// <summary>
        /// Gets the comment's creation date.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return _comment.Created;
            }
        }
        
        /// <summary>
        /// Gets the text of the comment.
        /// </summary>
        public string Text
        {
            get
            {
                return _comment.Text;
            }
        }

        /// <summary>
        /// Gets the commenting user's username.
        /// </summary>
        public string UserName
        {
            get
            {
                // Requires the related User to be loaded; a missing user causes a
                // NullReferenceException.
                return _comment.User.Username;
            }
        }

        /// <summary>
        /// Gets the cimmenting user's full name.
        /// </summary>
        public string UserFullName
        {
            get
            {
                // Joined by one space; a null part becomes empty, leaving a stray space at the
                // start or end.
                return $"{_comment.User.FirstName} {_comment.User.LastName}";
            }
        }

    }
}

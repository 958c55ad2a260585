using System.Linq;
using DALRITRO.Entities.Models;
using UserDirectoryRole = DALRITRO.Entities.Models.UserDirectoryRole;

namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// Represents a tenant-level directory of users.
    /// </summary>
    public class Directory
    {
        #region Private Properties

        /// <summary>
        /// Each instance pairs one directory with one user's role in it.
        /// </summary>
        private readonly UserDirectoryRole _directoryRole = null;

        #endregion

        /// <summary>
        /// Creates a new directory object from an Entity Framework directory object.
        /// </summary>
        /// <param name="directoryRole">An Entity Framework directory object.</param>
        public Directory(UserDirectoryRole directoryRole)
        {
            _directoryRole = directoryRole;
        }

        /// <summary>
        /// The directory's unique ID.
        /// </summary>
        public string Id
        {
            // Every property goes through the Directory navigation, which must be present.
            get { return _directoryRole.Directory.ID; }
        }

        /// <summary>
        /// The directory's name.
        /// </summary>
        public string Name
        {
            get { return _directoryRole.Directory.Name; }
        }

        /// <summary>
        /// The directory's description.
        /// </summary>
        public string Description
        {
            get { return _directoryRole.Directory.Description; }
        }
        
        /// <summary>
        /// The user's role in the directory.
        /// </summary>
        public string Role
        {
            // The role is returned as its ToString text, not as a number.
            get { return _directoryRole.Role.ToString(); }
        }
    }
}

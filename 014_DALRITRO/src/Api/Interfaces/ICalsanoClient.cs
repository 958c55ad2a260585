using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALRITRO.Common.ErrorReporting;
using DALRITRO.Entities.Models;
using DALRITRO.SharedModels.Models;

namespace DALRITRO.Api.Interfaces
{
    /// <summary>
    /// Defines the interface for low level communications with CalsaNo servers.
    /// </summary>
    public interface ICalsanoClient
    {
        /// <summary>
        /// Downloads the roadmap from the server
        /// </summary>
        /// <param name="roadMapId">The roadmap identifier</param>
        /// <returns>The roadmap or null if the download was not successful</returns>
        Roadmap GetRoadmap(Guid roadMapId);

        /// <summary>
        /// Downloads the roadmap from the server.
        /// </summary>
        /// <param name="roadMapId">The roadmap identifier</param>
        /// <returns>The roadmap or null if the download was not successful</returns>
        Roadmap GetRoadmap(string roadMapId);

        /// <summary>
        /// Uploads the roadmap updates to the server.
        /// </summary>
        /// <param name="roadmap">The road map.</param>
        /// <returns>True if the update is successful</returns>
        bool SaveRoadmap(Roadmap roadmap);

        /// <summary>
        /// Gets a list of all available roadmaps for the specified team(s) or null to get all available.
        /// </summary>
        /// <param name="teams">The teams to retrieve the roadmaps from or null to get all available.</param>
        /// <returns>A list of RoadmapLite.  The list returned can be empty.</returns>
        List<RoadmapLite> Roadmaps(string[] teams = null);

        /// <summary>
        /// Gets a list of roadmaps on your home directory
        /// </summary>
        /// <returns>A list of RoadmapLite.  The list returned can be empty.</returns>
        List<RoadmapLite> MyRoadmaps();

        /// <summary>
        /// Gets a list of roadmaps shared by the other users
        /// </summary>
        /// <returns>A list of RoadmapLite.  The list returned can be empty.</returns>
        List<RoadmapLite> SharedRoadmaps();

        /// <summary>
        /// Gets a list of team roadmaps
        /// </summary>
        /// <returns>A list of RoadmapLite.  The list returned can be empty.</returns>
        List<RoadmapLite> TeamRoadmaps(string team);
    }

    /// <summary>
    /// Extends ICalsanoClient with newer features
    /// </summary>
    public interface ICalsanoClient2 : ICalsanoClient
    {
        /// <summary>
        /// The service address this client sends its requests to, read only.
        /// </summary>
        string BaseUri { get; }

        /// <summary>
        /// Determines if the roadmap requires saving when uploading changes to the CalsaNo servers
        /// </summary>
        /// <param name="roadmap">The roadmap to check</param>
        /// <returns></returns>
        bool RequiresSave(Roadmap roadmap);

        /// <summary>
        /// Gets information about the logged in user
        /// </summary>
        /// <returns>The user</returns>
        User GetSelf();

        /// <summary>
        /// Gets the teams that the logged in user has a role on
        /// </summary>
        List<UserTeamRole> MyTeamRoles { get; }

        /// <summary>
        /// Gets the directories that the logged in user has a role on
        /// </summary>
        List<UserDirectoryRole> MyDirectories { get; }

        /// <summary>
        /// Create a new empty roadmap in the current users home directory
        /// </summary>
        /// <param name="name">The name of the roadmap</param>
        /// <param name="templateId">The template id to base the story on or null for a new Empty story in the root folder</param>
        /// <returns></returns>
        Roadmap CreateNewRoadmap(string name, Guid? templateId = null);

        /// <summary>
        /// Uploads a resource file for use by the specified element
        /// </summary>
        /// <param name="path">The full path to the file to upload</param>
        /// <param name="roadmapId">The roadmap id</param>
        /// <param name="elementId">The element id</param>
        /// <param name="id">A UID for the resource</param>
        /// <returns>True if the upload is successful</returns>
        bool UploadResourceFile(string path, Guid roadmapId, Guid elementId, Guid id);

        /// <summary>
        /// Downloads an element image from the server
        /// </summary>
        /// <param name="url">The URL of the file to download</param>
        /// <param name="path">The full local path to save the file to</param>
        /// <returns></returns>
        bool DownloadResourceFile(Uri url, string path);

        /// <summary>
        /// Uploads an image file that can be used to represent an CalsaNo element or as a branding image
        /// </summary>
        /// <param name="path">The path of the image on disk</param>
        /// <param name="addToLibrary">Should the image be added to the private library image library</param>
        /// <param name="imageId">The image ID assigned by the server</param>
        /// <returns>True if the image is successfully uploaded</returns>
        bool UploadImageFile(string path, bool addToLibrary, out Guid imageId);

        /// <summary>
        /// Uploads an image data that can be used to represent an CalsaNo element or as a branding image
        /// </summary>
        /// <param name="imagedata">The byte data of the image to upload</param>
        /// <param name="filename">The filename of the image</param>
        /// <param name="addToLibrary">Should the image be added to the private library image library</param>
        /// <param name="imageId">The image ID assigned by the server</param>
        /// <returns>True if the image is successfully uploaded</returns>
        bool UploadImageFile(byte[] imagedata, string filename, bool addToLibrary, out Guid imageId);

        /// <summary>
        /// Gets a list of all customer packs available to the user
        /// </summary>
        /// <returns>An enumerable containing the customer pack details</returns>
        List<CustomerPack> GetAllCustomerPacks();
    }

    /// <summary>
    /// Extends ICalsanoClient2 with newer features
    /// </summary>
    public interface ICalsanoClient3 : ICalsanoClient2
    {
        /// <summary>
        /// Gets a list of roadmaps that are part of a specific storyboard ver the 4.0 API
        /// </summary>
        /// <param name="directoryId">The directory id to get the list of roadmaps for</param>
        /// <returns>A list of RoadmapLite objects</returns>
        /// <exception cref="APIException">Thrown if the API returns an error</exception>
        /// <exception cref="JsonException">Thrown if there is a problem deserializing the response</exception>
        List<RoadmapLite> DirectoryRoadmaps(string directoryId);
    }

    /// <summary>
    /// Extends ICalsanoClient3 with newer features
    /// </summary>
    public interface ICalsanoClient4 : ICalsanoClient3
    {
        /// <summary>
        /// Uploads the roadmap updates to the server.
        /// </summary>
        /// <param name="roadmap">The road map.</param>
        /// <param name="customHeaders">For testing purposes optionally a list of headers to include</param>
        /// <returns>True if the update is successful</returns>
        bool SaveRoadmap(Roadmap roadmap, IDictionary<string, string> customHeaders);
    }

    /// <summary>
    /// Extends ICalsanoClient4 with newer features
    /// </summary>
    public interface ICalsanoClient5 : ICalsanoClient4
    {
        /// <summary>
        /// Logs an email to our Quality Control email address.
        /// </summary>
        /// <param name="subject">The subject for the email</param>
        /// <param name="body">The body of the email</param>
        /// <returns>The ID of the email template that was sent</returns>
        Task<string> SendQcLogEmailAsync(string subject, string body);
    }
}

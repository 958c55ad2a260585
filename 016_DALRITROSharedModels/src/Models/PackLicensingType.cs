/*
 * Pack licensing kinds, each with a fixed number, a wire name and a display label.
 */
namespace DALRITRO.SharedModels.Models
{
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;

    public enum PackLicensingType
    {
        /// <summary>
        /// The wire name matches the member name; the Display text adds a space only for the two
        /// viewer kinds.
        /// </summary>
        [EnumMember(Value = "DirectoryViewer")]
        [Display(Name = "Directory Viewer")]
        DirectoryViewer = 0,
        [EnumMember(Value = "IndividualViewer")]
        [Display(Name = "Individual Viewer")]
        IndividualViewer = 1,
        [EnumMember(Value = "Full")]
        [Display(Name = "Full")]
        Full = 2,
        [EnumMember(Value = "Services")]
        [Display(Name = "Services")]
        Services = 3
    }
}

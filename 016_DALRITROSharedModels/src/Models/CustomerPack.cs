/*
 * Describes a customer pack for editing and display, annotated with labels and validation rules.
 * It covers name, type, deployment, owner, expiry, cost, seat counts, sharing options, links to
 * related packs and contract details. Properties marked ScaffoldColumn(false) are left out of
 * generated views.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace DALRITRO.SharedModels.Models
{
    public class CustomerPack
    {
        [ScaffoldColumn(false)]
        public Guid CustomerPackID { get; set; }

        [DisplayName("Pack Name")]
        [Required]
        [StringLength(100)]
        public string Name { get; set; }

        [DisplayName("Pack Type")]
        [Required]
        public string PackType { get; set; }

        [DisplayName("Deployment")]
        [Required]
        public string Deployment { get; set; }

        [DisplayName("Partner Name")]
        public string PartnerName { get; set; }

        [DisplayName("Owner")]
        [Required]
        public string Owner { get; set; }

        [DisplayName("Invoice")]
        public string Invoice { get; set; }

        /// <summary>
        /// Range ignores null, so a missing expiry is rejected only by Required. A set expiry
        /// outside 1 Jan 2010 to 1 Jan 2100 fails Range.
        /// </summary>
        [DisplayName("Pack Expiry Date")]
        [Range(typeof(DateTime), @"1 Jan 2010", @"1 Jan 2100")]
        [DisplayFormat(DataFormatString = "{0:dd MMM yyyy}")]
        [Required]
        [DataType(DataType.Date)]
        public DateTime? ExpiryDate { get; set; }

        [ScaffoldColumn(false)]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// N0 shows the cost with group separators and no decimals; for example, 1234.6 appears as
        /// 1,235 in an English culture.
        /// </summary>
        [DisplayName("Pack Cost")]
        [DisplayFormat(DataFormatString = "{0:N0}")]
        public decimal? MonetaryValue { get; set; }

        /// <summary>
        /// Limited to three characters but not required.
        /// </summary>
        [StringLength(3)]
        public string Currency { get; set; }

        /// <summary>
        /// The labels give the meaning of these counts: Premium is shown as the number of licences,
        /// Personal as personals and Collaborator as collaborators.
        /// </summary>
        [DisplayName("Number of Licences")]
        public int Premium { get; set; }

        [DisplayName("Number of Personals")]
        public int Personal { get; set; }

        [DisplayName("Number of Collaborators")]
        public int Collaborator { get; set; }

        [ScaffoldColumn(false)]
        public string AddedBy { get; set; }
        [ScaffoldColumn(false)]
        public string Domains { get; set; }

        /// <summary>
        /// Required but without a display name, so views label it with the property name.
        /// </summary>
        [Required]
        public string Comment { get; set; }

        [DisplayName("Notes")]
        public string Notes { get; set; }

        [DisplayName("Prevent Public Stories")]
        public bool PreventPublic { get; set; }

        [DisplayName("Allow Sharing Outside Pack")]
        public bool AllowOutsideSharing { get; set; }

        /// <summary>
        /// ParentPack, ReferencePack and TopPackID are optional pack IDs, and ParentPackName and
        /// TopPackName carry the matching names alongside them.
        /// </summary>
        [DisplayName("Parent Pack")]
        public Guid? ParentPack { get; set; }

        [DisplayName("Licence key")]
        public string Key { get; set; }

        [DisplayName("Pack Licensing Type")]
        public PackLicensingType LicensingType { get; set; }

        [DisplayName("Associated Directory ID")]
        public string DirectoryID { get; set; }

        [DisplayName("Reference Pack")]
        public Guid? ReferencePack { get; set; }

        [DisplayName("Parent Pack Name")]
        public string ParentPackName { get; set; }

        [DisplayName("Top level Pack ID")]
        public Guid? TopPackID { get; set; }

        [DisplayName("Top level Pack Name")]
        public string TopPackName { get; set; }

        [DisplayName("Checksum")]
        public int Checksum { get; set; }

        [DisplayName("Customer Domain")]
        public string CustomerDomain { get; set; }

        public LicenceStatus LicenceStatus { get; set; }

        /// <summary>
        /// Unlike ExpiryDate this is not required, so a null contract expiry is valid, while a set
        /// one must fall in the same 2010 to 2100 range.
        /// </summary>
        [DisplayName("Contract Expiry Date")]
        [Range(typeof(DateTime), @"1 Jan 2010", @"1 Jan 2100")]
        [DisplayFormat(DataFormatString = "{0:dd MMM yyyy}")]
        public DateTime? ContractExpiryDate { get; set; }

        [DisplayName("Contract URL")]
        public string ContractURL { get; set; }

        [DisplayName("Feature Name")]
        public string FeatureName { get; set; }

        [DisplayName("Feature Extensions")]
        public string FeatureExtensions { get; set; }

        public int Version { get; set; }
    }
}

using System;

namespace HubSpotProvider
{
	/// <summary>
	/// The other half of HubSpotApi: the operations its tables map, and the operation of a table
	/// for a verb.
	/// </summary>
	internal partial class HubSpotApi
	{
		/// <summary>
		/// Member names are built and read as text by ForTable and TableOf, so renaming one changes
		/// which verb and table reach it.
		/// </summary>
		public enum Operation
		{
			/// <summary>
			/// None is 0, the enum's default, and what ForTable returns when nothing matches.
			/// </summary>
			None,
			DeleteAssociations, DeleteCompanies, DeleteCompanyProperties, DeleteCompanyPropertyGroups, DeleteContactLists,
			DeleteContactProperties, DeleteContactPropertyGroups, DeleteContacts, DeleteDealAssociations, DeleteDealPipelines,
			DeleteDealProperties, DeleteDealPropertyGroups, DeleteDeals, DeleteEmailSubscriptions, DeleteEngagements, DeleteForms,
			DeleteLineItems, DeleteLineItemsBatch, DeleteMarketingEmails, DeleteProducts, DeleteProductsBatch, DeleteSettings,
			DeleteSocialBroadcasts, DeleteTicketProperties, DeleteTicketPropertyGroups, DeleteTickets, DeleteWorkflows,
			InsertAssociations, InsertCompanies, InsertCompanyProperties, InsertCompanyPropertyGroups, InsertContactLists,
			InsertContactProperties, InsertContactPropertyGroups, InsertContacts, InsertDealAssociations, InsertDealPipelines,
			InsertDealProperties, InsertDealPropertyGroups, InsertDeals, InsertEcommerceSettings, InsertEngagements, InsertForms,
			InsertLineItems, InsertListContacts, InsertMarketingEmails, InsertProducts, InsertSettings, InsertSocialBroadcasts,
			InsertTicketProperties, InsertTicketPropertyGroups, InsertTickets, InsertWorkflows, RefreshOAuthToken,
			RemoveListContacts, SearchContacts, SelectAnalyticsReports, SelectAnalyticsViews, SelectAssociations,
			SelectBlogAuthorById, SelectBlogAuthors, SelectBlogById, SelectBlogPostById, SelectBlogPosts, SelectBlogTopicById,
			SelectBlogTopics, SelectBlogs, SelectCalendarTasks, SelectCommentById, SelectComments, SelectCompanies,
			SelectCompanyById, SelectCompanyContacts, SelectCompanyIds, SelectCompanyProperties, SelectCompanyPropertyByName,
			SelectCompanyPropertyGroupByName, SelectCompanyPropertyGroups, SelectContactById, SelectContactByVid,
			SelectContactFormSubmissions, SelectContactFormSubmissionsById, SelectContactIdentityProfiles,
			SelectContactIdentityProfilesById, SelectContactListContacts, SelectContactListMemberships, SelectContactLists,
			SelectContactListsByIds, SelectContactProperties, SelectContactPropertyByName, SelectContactPropertyGroupByName,
			SelectContactPropertyGroupProperties, SelectContactPropertyGroups, SelectContactStatistics, SelectContactVids,
			SelectContacts, SelectContactsByEmail, SelectContactsByIds, SelectContactsByUserToken, SelectContactsByVids,
			SelectContactsFull, SelectDealById, SelectDealIds, SelectDealPipelineById, SelectDealPipelines, SelectDealProperties,
			SelectDealPropertyByName, SelectDealPropertyGroupByName, SelectDealPropertyGroupProperties, SelectDealPropertyGroups,
			SelectDeals, SelectDealsByIds, SelectDomainById, SelectDomains, SelectDynamicContactLists,
			SelectEcommerceAppSyncErrors, SelectEcommerceSettings, SelectEcommerceSettingsDetails, SelectEcommerceSyncErrors,
			SelectEmailCampaignById, SelectEmailCampaigns, SelectEmailEventById, SelectEmailEvents, SelectEngagementById,
			SelectEngagementDetails, SelectEngagements, SelectEvents, SelectFileById, SelectFiles, SelectFolderById,
			SelectFolders, SelectFormById, SelectFormFields, SelectFormSubmissions, SelectForms, SelectLineItemById,
			SelectLineItems, SelectListContactIds, SelectListContacts, SelectMarketingEmailById, SelectMarketingEmails,
			SelectOwners, SelectPageById, SelectPages, SelectProductById, SelectProducts, SelectPublishingChannels,
			SelectRecentContacts, SelectRecentEmailCampaigns, SelectRecentEngagements, SelectRecentlyCreatedCompanies,
			SelectRecentlyCreatedDeals, SelectRecentlyModifiedCompanies, SelectRecentlyModifiedDeals, SelectScheduledTasks,
			SelectSettings, SelectSocialBroadcastById, SelectSocialBroadcasts, SelectSocialChannels, SelectStaticContactLists,
			SelectSubscriptionDefinitions, SelectSubscriptionStatuses, SelectTemplateById, SelectTemplates, SelectTicketById,
			SelectTicketProperties, SelectTicketPropertyByName, SelectTicketPropertyGroupByName, SelectTicketPropertyGroups,
			SelectTickets, SelectTicketsByIds, SelectUrlMappingById, SelectUrlMappings, SelectWorkflowById, SelectWorkflows,
			UpdateCompanies, UpdateCompanyProperties, UpdateCompanyPropertyGroups, UpdateContactLists, UpdateContactProperties,
			UpdateContactPropertyGroups, UpdateContactSecondaryEmails, UpdateContacts, UpdateDealPipelines, UpdateDealProperties,
			UpdateDealPropertyGroups, UpdateDeals, UpdateEmailSubscriptions, UpdateEngagements, UpdateForms, UpdateLineItems,
			UpdateMarketingEmails, UpdateProducts, UpdateSettings, UpdateTicketProperties, UpdateTicketPropertyGroups,
			UpdateTickets
		}

		/// <summary>
		/// The operation named verb + table ("Select" + "Contacts" = SelectContacts), or with byId
		/// the read of one record (SelectContactById, SelectCompanyById...); None when there is none.
		/// </summary>
		public static Operation ForTable(string verb, string table, bool byId = false)
		{
			// "Select" + "Deals" gives "SelectDeals".
			string name = verb + table;
			if (byId)
			{
				// A trailing "ies" becomes "y" (Companies → CompanyById); otherwise TrimEnd
				// removes every trailing 's' (Contacts → ContactById).
				string singular = table.EndsWith("ies") ? table.Substring(0, table.Length - 3) + "y" : table.TrimEnd('s');
				name = verb + singular + "ById";
			}
			Operation operation;
			// Enum.TryParse here is case-sensitive, so "select" + "contacts" gives None. A parsed
			// name counts only when GetUrl gives it a non-empty address, so GetUrl must return a
			// string, never null, for every member.
			if (Enum.TryParse(name, out operation) && GetUrl(operation).Length > 0)
				return operation;
			return Operation.None;
		}

		/// <summary>The table of a listing operation: SelectContacts reads Contacts.</summary>
		public static string TableOf(Operation operation)
		{
			// Strips the six letters of "Select"; other names come back whole (DeleteContacts
			// stays DeleteContacts).
			string name = operation.ToString();
			return name.StartsWith("Select") ? name.Substring(6) : name;
		}

		/// <summary>
		/// The batch-delete address of a CRM object's delete address
		/// (/crm-objects/v1/objects/tickets → .../tickets/batch-delete), or null for the others.
		/// </summary>
		public static string BatchDeleteUrl(Operation operation)
		{
			// The trailing '/' is trimmed first so the suffix joins with one slash:
			// ".../objects/tickets/" → ".../objects/tickets/batch-delete".
			string url = GetUrl(operation).TrimEnd('/');
			return url.Contains("/crm-objects/v1/objects/") ? url + "/batch-delete" : null;
		}
	}
}

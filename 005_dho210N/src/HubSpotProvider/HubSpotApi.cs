/*
 * Maps each Operation value to the settings needed to call a HubSpot REST endpoint and read its
 * reply: the endpoint URL, the path to the rows in the parsed reply, an extra path below it, the
 * paging and limit query-parameter names, the page size, and two related operations. Each lookup
 * is a static switch that falls back to a fixed default for operations it does not list, so the
 * methods are independent and can be called in any order. The static constructor fills four public
 * arrays of reply paths and values named for error messages, error types and rate limiting.
 */
using System.Security;
using System.Windows.Forms;
using System.Data.Common;

namespace HubSpotProvider
{
	internal partial class HubSpotApi
	{
		/// <summary>
		/// Paths into the parsed reply that are listed for message text; all three start at the
		/// /json root, and the second passes through the validationResults array by way of its "[]"
		/// segment.
		/// </summary>
		public static string[] ErrorMessagePaths;
		/// <summary>
		/// Holds one path, the same text as RateLimitErrorPaths; the two arrays are separate
		/// objects, so changing an entry in one leaves the other as it was.
		/// </summary>
		public static string[] ErrorTypePaths;
		/// <summary>
		/// This array and RateLimitErrorValues each have one entry, so index 0 links the path
		/// /json/errortype with the value RATE_LIMIT.
		/// </summary>
		public static string[] RateLimitErrorPaths;
		public static string[] RateLimitErrorValues;

		/// <summary>
		/// Runs once before the first access to any static member, so the four arrays are filled
		/// before any method or field of this class is used.
		/// </summary>
		static HubSpotApi()
		{
			string[] paths = new string[3];
			paths[0] = "/json/message";
			paths[1] = "/json/validationResults/[]/message";
			paths[2] = "/json/engagement/access_token";
			HubSpotApi.ErrorMessagePaths = paths;
			// The local is pointed at a fresh array before each field is set, so no two fields
			// share one array instance.
			paths = new string[1];
			paths[0] = "/json/errortype";
			HubSpotApi.ErrorTypePaths = paths;
			paths = new string[1];
			paths[0] = "/json/errortype";
			HubSpotApi.RateLimitErrorPaths = paths;
			paths = new string[1];
			paths[0] = "RATE_LIMIT";
			HubSpotApi.RateLimitErrorValues = paths;
		}

		/// <summary>
		/// Returns the endpoint URL for an operation, or an empty string for None and for any
		/// operation with no case here. Some results hold composite-format placeholders such as {0}
		/// and {1} that must be filled before a request is sent, and some end in "/" or stop short
		/// of an id so that text can be appended. Several operations share one URL, so the URL
		/// alone does not tell them apart.
		/// </summary>
		public static string GetUrl(Operation operation)
		{
			// The switch has no default label, so any operation without a case leaves this empty
			// string.
			string result = "";
			string value;
			Operation kind = operation;
			switch (kind)
			{
			case Operation.None:
				result = "";
				break;
			case Operation.InsertContacts:
				result = "https://api.hubapi.com/contacts/v1/contact";
				break;
			// These five contact reads share the all-contacts endpoint; GetDataPath sends all five
			// to /json/contacts, and GetUrlSuffix adds a sub-path only for the form-submission and
			// identity-profile reads.
			case Operation.SelectContactVids:
			case Operation.SelectContacts:
			case Operation.SelectContactFormSubmissions:
			case Operation.SelectContactIdentityProfiles:
			case Operation.SelectContactsFull:
				result = "https://api.hubapi.com/contacts/v1/lists/all/contacts/all";
				break;
			case Operation.SelectRecentContacts:
				result = "https://api.hubapi.com/contacts/v1/lists/recently_updated/contacts/recent";
				break;
			case Operation.SelectRecentlyCreatedCompanies:
				result = "https://api.hubapi.com/companies/v2/companies/recent/created";
				break;
			case Operation.SelectRecentlyModifiedCompanies:
				result = "https://api.hubapi.com/companies/v2/companies/recent/modified";
				break;
			case Operation.SelectRecentlyCreatedDeals:
				result = "https://api.hubapi.com/deals/v1/deal/recent/created";
				break;
			case Operation.SelectRecentlyModifiedDeals:
				result = "https://api.hubapi.com/deals/v1/deal/recent/modified";
				break;
			case Operation.SelectRecentEngagements:
				result = "https://api.hubapi.com/engagements/v1/engagements/recent/modified";
				break;
			// Both the id-based and vid-based batch reads use the vids batch endpoint;
			// GetDetailOperation maps both of them, and several other contact reads, to
			// SelectContactsByIds.
			case Operation.SelectContactsByIds:
			case Operation.SelectContactsByVids:
				result = "https://api.hubapi.com/contacts/v1/contact/vids/batch";
				break;
			// {0} takes the contact vid, so a vid of 51 gives .../contact/vid/51/profile.
			// SelectContactListMemberships reads the same profile, and GetDataPath points it at
			// /json/list-memberships.
			case Operation.SelectContactById:
			case Operation.SelectContactListMemberships:
				result = "https://api.hubapi.com/contacts/v1/contact/vid/{0}/profile";
				break;
			// This URL ends in "/" with no placeholder, so the caller appends the vid. The
			// form-submission and identity-profile variants read their rows at GetUrlSuffix's path in the reply.
			case Operation.SelectContactFormSubmissionsById:
			case Operation.SelectContactIdentityProfilesById:
			case Operation.SelectContactByVid:
				result = "https://api.hubapi.com/contacts/v1/contact/vid/";
				break;
			case Operation.SelectContactsByEmail:
				result = "https://api.hubapi.com/contacts/v1/contact/emails/batch";
				break;
			case Operation.SelectContactsByUserToken:
				result = "https://api.hubapi.com/contacts/v1/contact/utks/batch";
				break;
			case Operation.SearchContacts:
				result = "https://api.hubapi.com/contacts/v1/search/query";
				break;
			case Operation.InsertContactLists:
			case Operation.DeleteContactLists:
			case Operation.SelectContactLists:
			case Operation.UpdateContactLists:
				result = "https://api.hubapi.com/contacts/v1/lists";
				break;
			// This URL has no trailing slash, unlike the vid-read URL above, so appending an id to
			// it needs a separator first.
			case Operation.DeleteContacts:
			case Operation.UpdateContacts:
				result = "https://api.hubapi.com/contacts/v1/contact/vid";
				break;
			case Operation.UpdateContactSecondaryEmails:
				result = "https://api.hubapi.com/contacts/v1/secondary-email";
				break;
			case Operation.SelectContactListsByIds:
				result = "https://api.hubapi.com/contacts/v1/lists/batch";
				break;
			case Operation.SelectStaticContactLists:
				result = "https://api.hubapi.com/contacts/v1/lists/static";
				break;
			case Operation.SelectDynamicContactLists:
				result = "https://api.hubapi.com/contacts/v1/lists/dynamic";
				break;
			// Six property-group operations share one groups URL; only
			// SelectContactPropertyGroupProperties gets the /json/properties data path, and the
			// rest are read at /json.
			case Operation.InsertContactPropertyGroups:
			case Operation.DeleteContactPropertyGroups:
			case Operation.SelectContactPropertyGroups:
			case Operation.SelectContactPropertyGroupProperties:
			case Operation.SelectContactPropertyGroupByName:
			case Operation.UpdateContactPropertyGroups:
				result = "https://api.hubapi.com/contacts/v1/groups";
				break;
			case Operation.SelectContactPropertyByName:
				result = "https://api.hubapi.com/properties/v1/contacts/properties/named";
				break;
			case Operation.InsertContactProperties:
			case Operation.DeleteContactProperties:
			case Operation.SelectContactProperties:
			case Operation.UpdateContactProperties:
				result = "https://api.hubapi.com/properties/v1/contacts/properties";
				break;
			// SelectDealsByIds shares the paged deals endpoint with SelectDeals and SelectDealIds;
			// GetDetailOperation maps SelectDealIds to SelectDealsByIds.
			case Operation.SelectDeals:
			case Operation.SelectDealIds:
			case Operation.SelectDealsByIds:
				result = "https://api.hubapi.com/deals/v1/deal/paged";
				break;
			case Operation.InsertDeals:
			case Operation.DeleteDeals:
			case Operation.SelectDealById:
			case Operation.UpdateDeals:
				result = "https://api.hubapi.com/deals/v1/deal";
				break;
			// Two placeholders: {0} follows deal/ and {1} follows associations/, so the values 7
			// and 9 in that order give .../deal/7/associations/9.
			case Operation.InsertDealAssociations:
			case Operation.DeleteDealAssociations:
				result = "https://api.hubapi.com/deals/v1/deal/{0}/associations/{1}";
				break;
			case Operation.InsertDealPipelines:
			case Operation.DeleteDealPipelines:
			case Operation.SelectDealPipelines:
			case Operation.SelectDealPipelineById:
			case Operation.UpdateDealPipelines:
				result = "https://api.hubapi.com/deals/v1/pipelines";
				break;
			case Operation.SelectDealPropertyGroups:
				result = "https://api.hubapi.com/deals/v1/groups";
				break;
			case Operation.InsertDealPropertyGroups:
				result = "https://api.hubapi.com/properties/v1/deals/v1/groups";
				break;
			case Operation.DeleteDealPropertyGroups:
			case Operation.SelectDealPropertyGroupProperties:
			case Operation.SelectDealPropertyGroupByName:
			case Operation.UpdateDealPropertyGroups:
				result = "https://api.hubapi.com/properties/v1/deals/groups/named";
				break;
			case Operation.DeleteDealProperties:
			case Operation.UpdateDealProperties:
				result = "https://api.hubapi.com/properties/v1/deals/properties/named";
				break;
			case Operation.InsertDealProperties:
			case Operation.SelectDealProperties:
			case Operation.SelectDealPropertyByName:
				result = "https://api.hubapi.com/properties/v1/deals/properties";
				break;
			case Operation.SelectContactStatistics:
				result = "https://api.hubapi.com/contacts/v1/contacts/statistics";
				break;
			case Operation.SelectListContactIds:
			case Operation.SelectListContacts:
				// {0} is the list id. Both list-contact reads page with vidOffset, but only
				// SelectListContacts has a page size of 100 and the count parameter;
				// SelectListContactIds gets -1 and an empty limit name.
				result = "https://api.hubapi.com/contacts/v1/lists/{0}/contacts/all";
				break;
			case Operation.InsertListContacts:
				result = "https://api.hubapi.com/contacts/v1/lists/{0}/add";
				break;
			case Operation.RemoveListContacts:
				result = "https://api.hubapi.com/contacts/v1/lists/{0}/remove";
				break;
			case Operation.SelectCompanyContacts:
				result = "https://api.hubapi.com/companies/v2/companies/{0}/contacts";
				break;
			case Operation.InsertWorkflows:
			case Operation.DeleteWorkflows:
			case Operation.SelectWorkflows:
			case Operation.SelectWorkflowById:
				result = "https://api.hubapi.com/automation/v2/workflows";
				break;
			case Operation.InsertEngagements:
			case Operation.DeleteEngagements:
			case Operation.SelectEngagementById:
			case Operation.SelectEngagementDetails:
			case Operation.UpdateEngagements:
				result = "https://api.hubapi.com/engagements/v1/engagements";
				break;
			case Operation.SelectEngagements:
			case Operation.SelectScheduledTasks:
				result = "https://api.hubapi.com/engagements/v1/engagements/paged";
				break;
			case Operation.InsertForms:
			case Operation.DeleteForms:
			case Operation.SelectForms:
			case Operation.SelectFormById:
			case Operation.UpdateForms:
				result = "https://api.hubapi.com/forms/v2/forms";
				break;
			case Operation.SelectFormFields:
				result = "https://api.hubapi.com/forms/v2/fields/{0}";
				break;
			case Operation.DeleteEmailSubscriptions:
			case Operation.SelectSubscriptionDefinitions:
			case Operation.SelectSubscriptionStatuses:
			case Operation.UpdateEmailSubscriptions:
				result = "https://api.hubapi.com/email/public/v1/subscriptions";
				break;
			case Operation.SelectEcommerceSyncErrors:
				result = "https://api.hubapi.com/extensions/ecomm/v1/sync-errors";
				break;
			case Operation.SelectEcommerceAppSyncErrors:
				result = "https://api.hubapi.com/extensions/ecomm/v1/sync-errors/app";
				break;
			case Operation.InsertEcommerceSettings:
			case Operation.SelectEcommerceSettings:
			case Operation.SelectEcommerceSettingsDetails:
				result = "https://api.hubapi.com/extensions/ecomm/v1/settings";
				break;
			case Operation.SelectEmailCampaigns:
			case Operation.SelectEmailCampaignById:
			case Operation.SelectRecentEmailCampaigns:
				result = "https://api.hubapi.com/email/public/v1/campaigns";
				break;
			case Operation.SelectEmailEvents:
			case Operation.SelectEmailEventById:
				result = "https://api.hubapi.com/email/public/v1/events";
				break;
			case Operation.SelectCompanies:
			case Operation.SelectCompanyIds:
				result = "https://api.hubapi.com/companies/v2/companies/paged";
				break;
			case Operation.InsertCompanies:
			case Operation.DeleteCompanies:
			case Operation.SelectCompanyById:
			case Operation.UpdateCompanies:
				result = "https://api.hubapi.com/companies/v2/companies";
				break;
			case Operation.InsertCompanyPropertyGroups:
			case Operation.SelectCompanyPropertyGroups:
				result = "https://api.hubapi.com/properties/v2/companies/groups";
				break;
			case Operation.DeleteCompanyPropertyGroups:
			case Operation.SelectCompanyPropertyGroupByName:
			case Operation.UpdateCompanyPropertyGroups:
				result = "https://api.hubapi.com/properties/v2/companies/groups/named";
				break;
			case Operation.InsertCompanyProperties:
			case Operation.SelectCompanyProperties:
				// Insert and select of company properties use this URL with its trailing slash,
				// while delete, name lookup and update use the /named form below.
				result = "https://api.hubapi.com/companies/v2/properties/";
				break;
			case Operation.DeleteCompanyProperties:
			case Operation.SelectCompanyPropertyByName:
			case Operation.UpdateCompanyProperties:
				result = "https://api.hubapi.com/companies/v2/properties/named";
				break;
			case Operation.InsertSettings:
			case Operation.DeleteSettings:
			case Operation.SelectSettings:
			case Operation.UpdateSettings:
				result = "https://api.hubapi.com/settings/v1/settings";
				break;
			case Operation.SelectPublishingChannels:
				result = "https://api.hubapi.com/broadcast/v1/channels/setting/publish/current";
				break;
			case Operation.SelectSocialChannels:
				result = "https://api.hubapi.com/broadcast/v1/channels";
				break;
			case Operation.InsertSocialBroadcasts:
			case Operation.DeleteSocialBroadcasts:
			case Operation.SelectSocialBroadcasts:
			case Operation.SelectSocialBroadcastById:
				result = "https://api.hubapi.com/broadcast/v1/broadcasts";
				break;
			// The token endpoint has no case in any other lookup, so it gets every default there:
			// data path /json, empty suffix, no paging or limit name, page size -1, itself as
			// schema operation and None as detail operation.
			case Operation.RefreshOAuthToken:
				result = "https://api.hubapi.com/oauth/v1/token";
				break;
			case Operation.SelectBlogById:
			case Operation.SelectBlogs:
				result = "https://api.hubapi.com/content/api/v2/blogs";
				break;
			case Operation.SelectBlogPostById:
			case Operation.SelectBlogPosts:
				result = "https://api.hubapi.com/content/api/v2/blog-posts";
				break;
			case Operation.SelectCommentById:
			case Operation.SelectComments:
				result = "https://api.hubapi.com/comments/v3/comments";
				break;
			case Operation.SelectBlogAuthorById:
			case Operation.SelectBlogAuthors:
				result = "https://api.hubapi.com/blogs/v3/blog-authors";
				break;
			case Operation.SelectBlogTopicById:
			case Operation.SelectBlogTopics:
				result = "https://api.hubapi.com/blogs/v3/topics";
				break;
			case Operation.SelectPageById:
			case Operation.SelectPages:
				result = "https://api.hubapi.com/content/api/v2/pages";
				break;
			case Operation.SelectDomainById:
			case Operation.SelectDomains:
				result = "https://api.hubapi.com/cos-domains/v1/domains";
				break;
			case Operation.SelectTemplateById:
			case Operation.SelectTemplates:
				result = "https://api.hubapi.com/content/api/v2/templates";
				break;
			case Operation.SelectUrlMappingById:
			case Operation.SelectUrlMappings:
				result = "https://api.hubapi.com/url-mappings/v3/url-mappings";
				break;
			case Operation.SelectFileById:
			case Operation.SelectFiles:
				result = "https://api.hubapi.com/filemanager/api/v2/files";
				break;
			case Operation.SelectFolderById:
			case Operation.SelectFolders:
				result = "https://api.hubapi.com/filemanager/api/v2/folders";
				break;
			case Operation.SelectOwners:
				result = "https://api.hubapi.com/owners/v2/owners";
				break;
			case Operation.SelectAnalyticsViews:
				result = "https://api.hubapi.com/analytics/v2/views";
				break;
			case Operation.SelectCalendarTasks:
				result = "https://api.hubapi.com/calendar/v1/events/task";
				break;
			case Operation.SelectProducts:
				result = "https://api.hubapi.com/crm-objects/v1/objects/products/paged";
				break;
			case Operation.InsertProducts:
			case Operation.DeleteProducts:
			case Operation.SelectProductById:
			case Operation.UpdateProducts:
				// The trailing slash lets an object id follow directly, so 42 gives
				// .../objects/products/42; batch delete has its own URL below.
				result = "https://api.hubapi.com/crm-objects/v1/objects/products/";
				break;
			case Operation.DeleteProductsBatch:
				result = "https://api.hubapi.com/crm-objects/v1/objects/products/batch-delete";
				break;
			case Operation.SelectLineItems:
				result = "https://api.hubapi.com/crm-objects/v1/objects/line_items/paged";
				break;
			case Operation.InsertLineItems:
			case Operation.DeleteLineItems:
			case Operation.SelectLineItemById:
			case Operation.UpdateLineItems:
				result = "https://api.hubapi.com/crm-objects/v1/objects/line_items/";
				break;
			case Operation.DeleteLineItemsBatch:
				result = "https://api.hubapi.com/crm-objects/v1/objects/line_items/batch-delete";
				break;
			case Operation.SelectAssociations:
				// {0} and {1} fill the segments on either side of HUBSPOT_DEFINED; this read pages
				// with offset and limit at 100 rows per page.
				result = "https://api.hubapi.com/crm-associations/v1/associations/{0}/HUBSPOT_DEFINED/{1}";
				break;
			case Operation.InsertAssociations:
				result = "https://api.hubapi.com/crm-associations/v1/associations/";
				break;
			case Operation.DeleteAssociations:
				result = "https://api.hubapi.com/crm-associations/v1/associations/delete";
				break;
			case Operation.InsertMarketingEmails:
			case Operation.DeleteMarketingEmails:
			case Operation.SelectMarketingEmails:
			case Operation.SelectMarketingEmailById:
			case Operation.UpdateMarketingEmails:
				result = "https://api.hubapi.com/marketing-emails/v1/emails";
				break;
			case Operation.SelectAnalyticsReports:
				// Both placeholders must be filled; with a and b the path ends /reports/a/b. Rows
				// are read at /json/breakdowns, 500 per page, with offset and limit.
				result = "https://api.hubapi.com/analytics/v2/reports/{0}/{1}";
				break;
			case Operation.SelectTickets:
				result = "https://api.hubapi.com/crm-objects/v1/objects/tickets/paged";
				break;
			case Operation.InsertTickets:
			case Operation.DeleteTickets:
			case Operation.SelectTicketById:
			case Operation.UpdateTickets:
				result = "https://api.hubapi.com/crm-objects/v1/objects/tickets";
				break;
			case Operation.InsertTicketProperties:
			case Operation.DeleteTicketProperties:
			case Operation.SelectTicketProperties:
			case Operation.UpdateTicketProperties:
				result = "https://api.hubapi.com/properties/v2/tickets/properties";
				break;
			case Operation.SelectTicketPropertyByName:
				result = "https://api.hubapi.com/properties/v2/tickets/properties/named";
				break;
			case Operation.InsertTicketPropertyGroups:
			case Operation.DeleteTicketPropertyGroups:
			case Operation.SelectTicketPropertyGroups:
			case Operation.UpdateTicketPropertyGroups:
				result = "https://api.hubapi.com/properties/v2/tickets/groups";
				break;
			case Operation.SelectTicketPropertyGroupByName:
				result = "https://api.hubapi.com/properties/v2/tickets/groups/named";
				break;
			case Operation.SelectTicketsByIds:
				result = "https://api.hubapi.com/crm-objects/v1/objects/tickets/batch-read";
				break;
			case Operation.SelectEvents:
				result = "https://api.hubapi.com/reports/v2/events";
				break;
			// {0} is the form id. GetUrlSuffix gives "/results/values", the rows' path in the reply.
			case Operation.SelectFormSubmissions:
				result = "https://api.hubapi.com/form-integrations/v1/submissions/forms/{0}";
				break;
			}
			value = result;
			return value;
		}

		/// <summary>
		/// Returns the path to the rows inside the parsed reply, written from the /json root in the
		/// same form as the paths set in the static constructor. Operations without a case get the
		/// root path /json.
		/// </summary>
		public static string GetDataPath(Operation operation)
		{
			string result = "/json";
			string value;
			Operation kind = operation;
			switch (kind)
			{
			case Operation.SelectRecentContacts:
			case Operation.SelectContacts:
			case Operation.SelectListContacts:
			case Operation.SelectCompanyContacts:
			case Operation.SelectContactFormSubmissions:
			case Operation.SelectContactIdentityProfiles:
			case Operation.SelectContactsFull:
			case Operation.SearchContacts:
				result = "/json/contacts";
				break;
			case Operation.SelectCompanies:
			case Operation.SelectCompanyIds:
				result = "/json/companies";
				break;
			case Operation.SelectRecentlyCreatedCompanies:
			case Operation.SelectRecentlyModifiedCompanies:
			case Operation.SelectRecentlyCreatedDeals:
			case Operation.SelectRecentlyModifiedDeals:
			case Operation.SelectRecentEngagements:
			case Operation.SelectEcommerceSyncErrors:
			case Operation.SelectEngagements:
			case Operation.SelectScheduledTasks:
			case Operation.SelectEcommerceAppSyncErrors:
				result = "/json/results";
				break;
			// Batch reads end in "*" instead of a member name like the other cases.
			case Operation.SelectContactsByEmail:
			case Operation.SelectContactsByIds:
			case Operation.SelectTicketsByIds:
				result = "/json/*";
				break;
			case Operation.SelectContactLists:
			case Operation.SelectContactListsByIds:
			case Operation.SelectDynamicContactLists:
			case Operation.SelectStaticContactLists:
				result = "/json/lists";
				break;
			case Operation.SelectWorkflows:
				result = "/json/workflows";
				break;
			// These return the same root path as the default for unlisted operations.
			case Operation.InsertEcommerceSettings:
			case Operation.SelectCompanyProperties:
			case Operation.SelectCompanyPropertyGroups:
			case Operation.SelectContactProperties:
			case Operation.SelectContactPropertyGroups:
			case Operation.SelectDealProperties:
			case Operation.SelectDealPropertyGroups:
			case Operation.SelectEcommerceSettings:
			case Operation.SelectForms:
			case Operation.SelectSettings:
			case Operation.SelectPublishingChannels:
			case Operation.SelectSocialBroadcasts:
			case Operation.SelectTicketProperties:
			case Operation.SelectTicketPropertyGroups:
			case Operation.SelectEcommerceSettingsDetails:
			case Operation.SelectMarketingEmailById:
			case Operation.SelectTicketById:
				result = "/json";
				break;
			// Reads of a single property group's properties take the properties member below the
			// root.
			case Operation.SelectContactPropertyGroupProperties:
			case Operation.SelectDealPropertyGroupProperties:
				result = "/json/properties";
				break;
			case Operation.SelectSubscriptionStatuses:
				result = "/json/subscriptionStatuses";
				break;
			case Operation.SelectSubscriptionDefinitions:
				result = "/json/subscriptionDefinitions";
				break;
			case Operation.SelectEmailCampaigns:
			case Operation.SelectRecentEmailCampaigns:
				result = "/json/campaigns";
				break;
			case Operation.SelectEmailEvents:
				result = "/json/events";
				break;
			case Operation.SelectTickets:
			case Operation.SelectProducts:
			case Operation.SelectLineItems:
			case Operation.SelectBlogs:
			case Operation.SelectBlogAuthors:
			case Operation.SelectBlogPosts:
			case Operation.SelectBlogTopics:
			case Operation.SelectComments:
			case Operation.SelectDomains:
			case Operation.SelectFiles:
			case Operation.SelectFolders:
			case Operation.SelectPages:
			case Operation.SelectTemplates:
			case Operation.SelectUrlMappings:
				result = "/json/objects";
				break;
			// Id-only contact reads use the same /json/contacts path as the full contact reads in
			// the first case.
			case Operation.SelectContactVids:
			case Operation.SelectListContactIds:
				result = "/json/contacts";
				break;
			case Operation.SelectContactListMemberships:
				result = "/json/list-memberships";
				break;
			case Operation.SelectDeals:
			case Operation.SelectDealIds:
				result = "/json/deals";
				break;
			// Same value as the /json/objects group above, though SelectMarketingEmails asks for
			// 300 rows per page while every operation in that group asks for 100.
			case Operation.SelectMarketingEmails:
				result = "/json/objects";
				break;
			case Operation.SelectAnalyticsReports:
				result = "/json/breakdowns";
				break;
			case Operation.SelectFormSubmissions:
				result = "/json";
				break;
			}
			value = result;
			return value;
		}

		/// <summary>
		/// Returns the rows' path inside the reply, below the data path. It is empty when
		/// nothing is needed, including for every operation not listed.
		/// </summary>
		public static string GetUrlSuffix(Operation operation)
		{
			// Unlisted operations keep this empty string.
			string result = "";
			string value;
			Operation kind = operation;
			switch (kind)
			{
			// The paged and by-id form-submission reads get the same suffix; for the paged read
			// GetDataPath gives /json/contacts, so the two name /json/contacts/form-submissions
			// when joined.
			case Operation.SelectContactFormSubmissions:
			case Operation.SelectContactFormSubmissionsById:
				result = "/form-submissions";
				break;
			case Operation.SelectContactIdentityProfiles:
			case Operation.SelectContactIdentityProfilesById:
				result = "/identity-profiles";
				break;
			// Only the scheduled-task read gets a suffix here; SelectEngagements shares its URL,
			// its /json/results data path, its page size of 250 and its paging and limit names but
			// has no suffix.
			case Operation.SelectScheduledTasks:
				result = "/scheduledTasks";
				break;
			case Operation.SelectFormSubmissions:
				result = "/results/values";
				break;
			// Listed but sets nothing, so it returns the same empty string as an unlisted
			// operation.
			case Operation.SelectEvents:
				break;
			}
			value = result;
			return value;
		}

		/// <summary>
		/// Returns the query-parameter name that carries the paging position, or an empty string
		/// for operations not listed. Contact reads use vidOffset, most other paged reads offset,
		/// form submissions after and calendar tasks startDate.
		/// </summary>
		public static string GetPagingParameter(Operation operation)
		{
			string result = "";
			string value;
			Operation kind = operation;
			switch (kind)
			{
			// SelectContactVids and SelectListContactIds page by vidOffset but get no page size or
			// limit name from the lookups below.
			case Operation.SelectRecentContacts:
			case Operation.SelectContactVids:
			case Operation.SelectContacts:
			case Operation.SelectListContactIds:
			case Operation.SelectListContacts:
			case Operation.SelectCompanyContacts:
			case Operation.SelectContactFormSubmissions:
			case Operation.SelectContactIdentityProfiles:
			case Operation.SelectContactListContacts:
			case Operation.SelectContactsFull:
			case Operation.SearchContacts:
				result = "vidOffset";
				break;
			// The recent company, deal and engagement reads page by offset, but GetLimitParameter
			// gives them count rather than limit.
			case Operation.SelectRecentlyCreatedCompanies:
			case Operation.SelectRecentlyModifiedCompanies:
			case Operation.SelectRecentlyCreatedDeals:
			case Operation.SelectRecentlyModifiedDeals:
			case Operation.SelectRecentEngagements:
			case Operation.SelectCompanies:
			case Operation.SelectCompanyIds:
			case Operation.SelectContactLists:
			case Operation.SelectDeals:
			case Operation.SelectEcommerceSyncErrors:
			case Operation.SelectEcommerceSettings:
			case Operation.SelectEmailCampaigns:
			case Operation.SelectEngagements:
			case Operation.SelectScheduledTasks:
			case Operation.SelectSocialBroadcasts:
			case Operation.SelectTickets:
			case Operation.SelectEmailEvents:
			case Operation.SelectDynamicContactLists:
			case Operation.SelectRecentEmailCampaigns:
			case Operation.SelectStaticContactLists:
			case Operation.SelectProducts:
			case Operation.SelectDealIds:
			case Operation.SelectLineItems:
			case Operation.SelectAssociations:
			case Operation.SelectMarketingEmails:
			case Operation.SelectBlogs:
			case Operation.SelectBlogAuthors:
			case Operation.SelectBlogPosts:
			case Operation.SelectBlogTopics:
			case Operation.SelectComments:
			case Operation.SelectDomains:
			case Operation.SelectFiles:
			case Operation.SelectFolders:
			case Operation.SelectPages:
			case Operation.SelectTemplates:
			case Operation.SelectUrlMappings:
			case Operation.SelectAnalyticsReports:
				result = "offset";
				break;
			// SelectFormSubmissions pages by after but has no page size or limit name: GetPageSize
			// returns -1 and GetLimitParameter an empty string for it.
			case Operation.SelectFormSubmissions:
				result = "after";
				break;
			// Calendar tasks page by startDate, paired with the limit name and a page size of 100.
			case Operation.SelectCalendarTasks:
				result = "startDate";
				break;
			}
			value = result;
			return value;
		}

		/// <summary>
		/// Returns how many rows to ask for per request, or -1 for operations not listed. For
		/// example SelectDeals gives 250, sent under the name limit with offset as its paging name,
		/// while SelectContacts gives 100 under count with vidOffset.
		/// </summary>
		public static int GetPageSize(Operation operation)
		{
			// -1 marks operations with no page size here; every size listed below is positive.
			int result = -1;
			int value;
			Operation kind = operation;
			switch (kind)
			{
			case Operation.SelectRecentContacts:
			case Operation.SelectRecentEngagements:
			case Operation.SelectContactLists:
			case Operation.SelectContacts:
			case Operation.SelectSocialBroadcasts:
			case Operation.SelectTickets:
			case Operation.SelectListContacts:
			case Operation.SelectContactFormSubmissions:
			case Operation.SelectContactIdentityProfiles:
			case Operation.SelectCalendarTasks:
			case Operation.SelectDynamicContactLists:
			case Operation.SelectContactListContacts:
			case Operation.SelectStaticContactLists:
			case Operation.SelectProducts:
			case Operation.SelectContactsFull:
			case Operation.SelectLineItems:
			case Operation.SelectAssociations:
			case Operation.SelectBlogs:
			case Operation.SelectBlogAuthors:
			case Operation.SelectBlogPosts:
			case Operation.SelectBlogTopics:
			case Operation.SelectComments:
			case Operation.SearchContacts:
			case Operation.SelectDomains:
			case Operation.SelectFiles:
			case Operation.SelectFolders:
			case Operation.SelectPages:
			case Operation.SelectTemplates:
			case Operation.SelectUrlMappings:
				result = 100;
				break;
			case Operation.SelectEcommerceSyncErrors:
				result = 200;
				break;
			case Operation.SelectRecentlyCreatedCompanies:
			case Operation.SelectRecentlyModifiedCompanies:
			case Operation.SelectCompanies:
			case Operation.SelectDeals:
			case Operation.SelectEngagements:
			case Operation.SelectScheduledTasks:
				result = 250;
				break;
			// Sizes run 100, 200, 250, 300, 500 and 1000 by group; only SelectMarketingEmails uses
			// 300 and only SelectEcommerceSyncErrors uses 200.
			case Operation.SelectMarketingEmails:
				result = 300;
				break;
			case Operation.SelectRecentlyCreatedDeals:
			case Operation.SelectRecentlyModifiedDeals:
			case Operation.SelectAnalyticsReports:
				result = 500;
				break;
			case Operation.SelectEmailCampaigns:
			case Operation.SelectEmailEvents:
			case Operation.SelectRecentEmailCampaigns:
				result = 1000;
				break;
			}
			value = result;
			return value;
		}

		/// <summary>
		/// Returns the query-parameter name for the page size, or an empty string when none is
		/// listed. The operations listed here are exactly those given a size by GetPageSize, so a
		/// -1 size always pairs with an empty name. Most contact and list reads and the recent
		/// company, deal and engagement reads use count; the rest use limit.
		/// </summary>
		public static string GetLimitParameter(Operation operation)
		{
			string result = "";
			string value;
			Operation kind = operation;
			switch (kind)
			{
			case Operation.SelectRecentContacts:
			case Operation.SelectRecentlyCreatedCompanies:
			case Operation.SelectRecentlyModifiedCompanies:
			case Operation.SelectRecentlyCreatedDeals:
			case Operation.SelectRecentlyModifiedDeals:
			case Operation.SelectRecentEngagements:
			case Operation.SelectContactLists:
			case Operation.SelectContacts:
			case Operation.SelectSocialBroadcasts:
			case Operation.SelectListContacts:
			case Operation.SelectContactFormSubmissions:
			case Operation.SelectContactIdentityProfiles:
			case Operation.SelectDynamicContactLists:
			case Operation.SelectContactListContacts:
			case Operation.SelectStaticContactLists:
			case Operation.SelectContactsFull:
			case Operation.SearchContacts:
				result = "count";
				break;
			case Operation.SelectCompanies:
			case Operation.SelectDeals:
			case Operation.SelectEcommerceSyncErrors:
			case Operation.SelectEmailCampaigns:
			case Operation.SelectEngagements:
			case Operation.SelectScheduledTasks:
			case Operation.SelectTickets:
			case Operation.SelectCalendarTasks:
			case Operation.SelectEmailEvents:
			case Operation.SelectRecentEmailCampaigns:
			case Operation.SelectProducts:
			case Operation.SelectLineItems:
			case Operation.SelectAssociations:
			case Operation.SelectMarketingEmails:
			case Operation.SelectBlogs:
			case Operation.SelectBlogAuthors:
			case Operation.SelectBlogPosts:
			case Operation.SelectBlogTopics:
			case Operation.SelectComments:
			case Operation.SelectDomains:
			case Operation.SelectFiles:
			case Operation.SelectFolders:
			case Operation.SelectPages:
			case Operation.SelectTemplates:
			case Operation.SelectUrlMappings:
			case Operation.SelectAnalyticsReports:
				result = "limit";
				break;
			}
			value = result;
			return value;
		}

		/// <summary>
		/// Returns the operation to use for schema in place of the given one: SelectEmailEvents
		/// maps to SelectEmailCampaigns, and every other value, None included, maps to itself.
		/// </summary>
		public static Operation GetSchemaOperation(Operation operation)
		{
			Operation result = operation;
			Operation value;
			Operation kind = operation;
			if (kind == Operation.SelectEmailEvents)
			{
				result = Operation.SelectEmailCampaigns;
			}
			value = result;
			return value;
		}

		/// <summary>
		/// Returns a follow-up operation for a read, mostly its by-id form, for example
		/// SelectCompanies to SelectCompanyById, or None when there is none.
		/// </summary>
		public static Operation GetDetailOperation(Operation operation)
		{
			// None is the default, so any read without a case here, and every insert, update or
			// delete, gets no detail operation.
			Operation result = Operation.None;
			Operation value;
			Operation kind = operation;
			switch (kind)
			{
			// Nine contact reads, SelectContactsByIds among them, all map to the batch id read.
			case Operation.SelectRecentContacts:
			case Operation.SelectContacts:
			case Operation.SelectContactsByEmail:
			case Operation.SelectContactsByIds:
			case Operation.SelectContactsByUserToken:
			case Operation.SelectListContacts:
			case Operation.SelectCompanyContacts:
			case Operation.SelectContactsFull:
			case Operation.SelectContactsByVids:
				result = Operation.SelectContactsByIds;
				break;
			case Operation.SelectCompanies:
				result = Operation.SelectCompanyById;
				break;
			case Operation.SelectDeals:
				result = Operation.SelectDealById;
				break;
			// Sync errors map to the app-level sync-error read, which has its own URL; both are
			// read at /json/results.
			case Operation.SelectEcommerceSyncErrors:
				result = Operation.SelectEcommerceAppSyncErrors;
				break;
			case Operation.SelectEcommerceSettings:
				result = Operation.SelectEcommerceSettingsDetails;
				break;
			case Operation.SelectEmailCampaigns:
				result = Operation.SelectEmailCampaignById;
				break;
			case Operation.SelectTickets:
				result = Operation.SelectTicketById;
				break;
			// SelectEmailEvents maps to itself, so its detail operation is the same event read.
			case Operation.SelectEmailEvents:
				result = Operation.SelectEmailEvents;
				break;
			case Operation.SelectRecentEmailCampaigns:
				result = Operation.SelectEmailCampaignById;
				break;
			// The id-only deal read maps to SelectDealsByIds, which shares its paged deals URL.
			case Operation.SelectDealIds:
				result = Operation.SelectDealsByIds;
				break;
			}
			value = result;
			return value;
		}
	}
}

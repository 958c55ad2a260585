using System;
using HubSpotProvider;
using Operation = HubSpotProvider.HubSpotApi.Operation;

namespace dho210N {
  /// <summary>
  /// The handlers' names for the HubSpot addresses: BaseAddress gives the base address of a request kind and
  /// RowsPath the path of its rows, both read from HubSpotApi's tables through the operation of the same
  /// name (Contacts: SelectContacts; Contact: InsertContacts; ContactsDelete: DeleteContacts;
  /// DealById: SelectDealById).
  /// </summary>
  internal class HubSpotAddresses {
    /// <summary>The request kinds (tables and single-record addresses) the handlers name.</summary>
    public enum Kind {
      None,
      Contact,
      Company,
      Ticket,
      Deal,
      Engagement,
      gC,
      t,
      u,
      f,
      Va,
      gp,
      kg,
      e,
      go,
      gq,
      gD,
      Z,
      kc,
      bh,
      kb,
      ke,
      kf,
      ContactsSearch,
      ContactsInList,
      ContactsByCompany,
      Contacts,
      ContactsRecentlyModified,
      ContactListMemberships,
      ContactListMembershipsByVid,
      ContactListMembershipsByList,
      CompanyPropertyByName,
      CompanyPropertyGroupByName,
      ContactPropertiesByGroup,
      ContactPropertyByName,
      TicketPropertyByName,
      ContactPropertyGroupByName,
      TicketPropertyGroupByName,
      ContactListsById,
      DynamicContactLists,
      StaticContactLists,
      DealById,
      DealPipelineById,
      DealsRecentlyModified,
      DealsRecentlyCreated,
      DealPropertiesByGroup,
      DealPropertyByName,
      DealPropertyGroupByName,
      EmailSubscriptionsByEmail,
      EngagementById,
      EngagementsRecentlyModified,
      EngagementScheduledTasksById,
      FileById,
      Files,
      FolderById,
      Folders,
      FormByGuid,
      FormFields,
      Owners,
      PageById,
      Pages,
      SocialMediaChannelByGuid,
      SocialMediaMessageByGuid,
      SocialMediaMessages,
      TemplateById,
      Templates,
      UrlMappingById,
      UrlMappings,
      WorkflowById,
      ContactFormSubmissionsByVid,
      ContactFormSubmissions,
      ContactIdentityProfilesByVid,
      ContactIdentityProfiles,
      Tasks,
      ProductById,
      Products,
      ContactPropertiesHistory,
      ContactPropertiesHistoryByVid,
      ContactPropertiesHistoryBatch,
      DealPropertiesHistory,
      DealPropertiesHistoryById,
      DealPropertiesHistoryBatch,
      LineItemById,
      LineItems,
      CRMAssociations,
      MarketingEmailById,
      MarketingEmails,
      InsightsCurrentUsage,
      TicketById,
      TicketsBatch,
      BlogAuthors,
      BlogPosts,
      BlogTopics,
      Blogs,
      Comments,
      Domains,
      DomainActivity,
      Companies,
      ContactLists,
      CompanyProperties,
      CompanyPropertyGroups,
      ContactProperties,
      ContactPropertyGroups,
      Deals,
      DealPipelines,
      DealProperties,
      DealPropertyGroups,
      EcommerceSyncErrors,
      EcommerceSettings,
      EmailCampaigns,
      EmailCampaignEvents,
      EmailSubscriptionTypes,
      Engagements,
      EngagementScheduledTasks,
      Events,
      Forms,
      FormSubmissions,
      Settings,
      SocialMediaChannels,
      Workflows,
      CompanyPropertiesHistory,
      Tickets,
      TicketProperties,
      TicketPropertyGroups,
      BlogById,
      BlogAuthorById,
      BlogPostById,
      BlogTopicById,
      CommentById,
      DomainById,
      EcommerceSyncErrorsByApp,
      EcommerceSettingsByApp,
      EmailCampaignById,
      EmailCampaignsRecentlyUpdated,
      EmailCampaignEventById,
      CompanyById,
      CompaniesRecentlyModified,
      CompaniesRecentlyCreated,
      ContactsRecentlyCreated,
      ContactsByVid,
      ContactsByEmail,
      ContactByUserToken,
      DealAssociations,
      SettingsCreate,
      SocialMediaMessage,
      Workflow,
      Product,
      LineItem,
      CRMAssociation,
      MarketingEmail,
      ContactListContacts,
      cmd,
      bc,
      bo,
      bp,
      bq,
      bs,
      L,
      be,
      K,
      z,
      bf,
      bd,
      bz,
      I,
      ContactPropertyGroupsDeleteOne,
      TicketPropertyDeleteGet,
      TicketPropertyGroupsDeleteGet,
      DealPropertiesUnique,
      DealPropertyGroupsDelete,
      EngagementsDelete,
      FormsDeleteForm,
      SettingsSingleEntity,
      SocialMediaDeleteSocialGetStatusBasedOnGuid,
      WorkflowsDelete,
      EmailSubscriptions,
      CRMObjectGetSingle,
      CRMBatchArchive,
      CRMLineItemGetSingle,
      CRMLineItemBatchArchive,
      CRMDeleteAssociation,
      CampaignDelete,
      Delete,
      ContactsDelete,
      TicketsDelete,
      DealsDeleteAssociation,
      DealsDelete,
      ListDeleteFromList,
      ListDelete,
      CompanyPropertiesUnique,
      CompanyPropertyGroupsDelete,
      ContactPropertyGet,
      mw,
      mt,
      qw,
      pD,
      nW,
      pq,
      pv,
      qR,
    }

    /// <summary>HubSpotApi's error tables, as the handlers hand them on (HubSpotRequestHandler.LoadCall): message paths, type paths, rate-limit paths and values.</summary>
    public static readonly string[] V = HubSpotApi.ErrorMessagePaths;
    public static readonly string[] R = HubSpotApi.ErrorTypePaths;
    public static readonly string[] cnr = HubSpotApi.RateLimitErrorPaths;
    public static readonly string[] G = HubSpotApi.RateLimitErrorValues;

    /// <summary>
    /// The kinds whose operation the name alone does not give: a table's singular kind is the address of its property
    /// definitions (FzH reads the columns there), its plural kind the address its records are created at (HubSpotInsertHandler, HubSpotUpdateHandler),
    /// also the kind HubSpotCriteriaBuilder gives the table when no condition picks another, which is read at the table's listing (Read); pq, pv and qR are the record addresses that HubSpotUpdateHandler updates contacts, companies and
    /// deals at, nW the one it changes a contact's additional emails at, Delete the one HubSpotDeleteOperationResultHandler deletes companies at, ContactsByVid the batch read
    /// of contacts by vid (HubSpotCriteriaBuilder: WHERE VID = x), FormByGuid the form read by its guid (HubSpotCriteriaBuilder: WHERE GUID = x),
    /// FormsDeleteForm the form deleted by its guid; the delete handler deletes one product or line item at
    /// CRMObjectGetSingle / CRMLineItemGetSingle and several at once at CRMBatchArchive / CRMLineItemBatchArchive; mw,
    /// mt and qw are the listings the connection test (HubSpotTestConnectionHandler) reads one row of (contacts, events, settings);
    /// ContactListsById the lists read by id (HubSpotCriteriaBuilder: WHERE ListId = x / IN), ListDelete the list the delete handler
    /// deletes; EmailCampaignsRecentlyUpdated the recent campaigns (HubSpotCriteriaBuilder: WHERE LastUpdatedTime > x); the delete
    /// handler's kinds of the property, property-group, settings and social message tables (CompanyPropertiesUnique,
    /// ContactPropertyGet...) and of marketing emails (CampaignDelete) their table's delete address (HubSpotUpdateHandler updates the
    /// company and deal properties and property groups there too: HubSpotApi gives their updates the same address); EmailSubscriptions
    /// the address HubSpotUpdateHandler and the delete handler PUT a subscription status at; EmailCampaignEvents the email events
    /// listing; EmailSubscriptionTypes and EmailSubscriptionsByEmail the subscription definitions and a contact's
    /// subscription statuses; SettingsCreate and pD the settings that HubSpotInsertHandler creates and HubSpotUpdateHandler changes; the social media
    /// kinds the channels' and broadcasts' addresses; Tasks the calendar's tasks, DomainActivity the analytics views
    /// (the kind HubSpotCriteriaBuilder gives AnalyticsViews), EcommerceSyncErrorsByApp an application's sync errors, EcommerceSettingsByApp its
    /// e-commerce settings (HubSpotCriteriaBuilder: + "?appId="); ContactsInList,
    /// ContactListContacts and ListDeleteFromList a list's contacts, the address HubSpotInsertHandler adds a contact to a list at and
    /// the one the delete handler removes it at; ContactListMembershipsByVid and ContactListMembershipsByList the lists a
    /// contact is in (its profile) and the contacts of a list; EngagementScheduledTasks the scheduled tasks listing,
    /// ContactFormSubmissionsByVid and ContactIdentityProfilesByVid the contact read by its vid (its profile);
    /// DealAssociations and DealsDeleteAssociation, CRMAssociation and CRMDeleteAssociation the addresses HubSpotInsertHandler and the
    /// delete handler add and remove a deal's and a CRM object's associations at; CRMAssociations the ids associated with
    /// an object by a definition (HubSpotCriteriaBuilder formats the object and the definition into it); InsightsCurrentUsage, the kind HubSpotCriteriaBuilder
    /// gives every analytics table, the analytics reports (HubSpotSelect formats the report's dimension and granularity in).
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<Kind, Operation> Named = new System.Collections.Generic.Dictionary<Kind, Operation> {
      { Kind.Contact, Operation.SelectContactProperties }, { Kind.Company, Operation.SelectCompanyProperties },
      { Kind.Deal, Operation.SelectDealProperties }, { Kind.Ticket, Operation.SelectTicketProperties },
      { Kind.Contacts, Operation.InsertContacts }, { Kind.Companies, Operation.InsertCompanies },
      { Kind.Deals, Operation.InsertDeals }, { Kind.Tickets, Operation.InsertTickets },
      { Kind.pq, Operation.UpdateContacts }, { Kind.pv, Operation.UpdateCompanies }, { Kind.qR, Operation.UpdateDeals }, { Kind.nW, Operation.UpdateContactSecondaryEmails },
      { Kind.Delete, Operation.DeleteCompanies }, { Kind.ContactsByVid, Operation.SelectContactsByVids },
      { Kind.FormByGuid, Operation.SelectFormById }, { Kind.FormsDeleteForm, Operation.DeleteForms },
      { Kind.CRMObjectGetSingle, Operation.DeleteProducts }, { Kind.CRMBatchArchive, Operation.DeleteProductsBatch },
      { Kind.CRMLineItemGetSingle, Operation.DeleteLineItems }, { Kind.CRMLineItemBatchArchive, Operation.DeleteLineItemsBatch },
      { Kind.mw, Operation.SelectContacts }, { Kind.mt, Operation.SelectEvents }, { Kind.qw, Operation.SelectSettings },
      { Kind.ContactListsById, Operation.SelectContactListsByIds }, { Kind.ListDelete, Operation.DeleteContactLists },
      { Kind.EmailCampaignsRecentlyUpdated, Operation.SelectRecentEmailCampaigns },
      { Kind.CompanyPropertiesUnique, Operation.DeleteCompanyProperties }, { Kind.ContactPropertyGet, Operation.DeleteContactProperties },
      { Kind.ContactPropertyGroupsDeleteOne, Operation.DeleteContactPropertyGroups }, { Kind.TicketPropertyDeleteGet, Operation.DeleteTicketProperties },
      { Kind.TicketPropertyGroupsDeleteGet, Operation.DeleteTicketPropertyGroups }, { Kind.DealPropertiesUnique, Operation.DeleteDealProperties },
      { Kind.SettingsSingleEntity, Operation.DeleteSettings }, { Kind.SocialMediaDeleteSocialGetStatusBasedOnGuid, Operation.DeleteSocialBroadcasts },
      { Kind.EmailSubscriptions, Operation.UpdateEmailSubscriptions }, { Kind.EmailCampaignEvents, Operation.SelectEmailEvents },
      { Kind.CampaignDelete, Operation.DeleteMarketingEmails },
      { Kind.EmailSubscriptionTypes, Operation.SelectSubscriptionDefinitions }, { Kind.EmailSubscriptionsByEmail, Operation.SelectSubscriptionStatuses },
      { Kind.SettingsCreate, Operation.InsertSettings }, { Kind.pD, Operation.UpdateSettings },
      { Kind.SocialMediaChannels, Operation.SelectSocialChannels }, { Kind.SocialMediaMessages, Operation.SelectSocialBroadcasts },
      { Kind.SocialMediaMessageByGuid, Operation.SelectSocialBroadcastById }, { Kind.SocialMediaMessage, Operation.InsertSocialBroadcasts },
      { Kind.Tasks, Operation.SelectCalendarTasks }, { Kind.DomainActivity, Operation.SelectAnalyticsViews },
      { Kind.EcommerceSyncErrorsByApp, Operation.SelectEcommerceAppSyncErrors }, { Kind.EcommerceSettingsByApp, Operation.SelectEcommerceSettingsDetails },
      { Kind.ContactsInList, Operation.SelectListContacts }, { Kind.ContactListContacts, Operation.InsertListContacts },
      { Kind.ListDeleteFromList, Operation.RemoveListContacts },
      { Kind.ContactListMembershipsByVid, Operation.SelectContactListMemberships }, { Kind.ContactListMembershipsByList, Operation.SelectListContactIds },
      { Kind.EngagementScheduledTasks, Operation.SelectScheduledTasks },
      { Kind.DealAssociations, Operation.InsertDealAssociations }, { Kind.DealsDeleteAssociation, Operation.DeleteDealAssociations },
      { Kind.CRMAssociation, Operation.InsertAssociations }, { Kind.CRMDeleteAssociation, Operation.DeleteAssociations },
      { Kind.CRMAssociations, Operation.SelectAssociations }, { Kind.InsightsCurrentUsage, Operation.SelectAnalyticsReports },
      { Kind.ContactFormSubmissionsByVid, Operation.SelectContactFormSubmissionsById }, { Kind.ContactIdentityProfilesByVid, Operation.SelectContactIdentityProfilesById },
      // The property histories are read from their objects' listings (HubSpotCriteriaBuilder: a contact by its vid, contacts by vids);
      // bc the contacts read by vids that HubSpotTwoPhaseReader packs into one address (vid=...&vid=...).
      { Kind.ContactPropertiesHistory, Operation.SelectContacts }, { Kind.ContactPropertiesHistoryByVid, Operation.SelectContactByVid },
      { Kind.ContactPropertiesHistoryBatch, Operation.SelectContactsByIds }, { Kind.bc, Operation.SelectContactsByIds },
      { Kind.DealPropertiesHistory, Operation.SelectDeals }, { Kind.CompanyPropertiesHistory, Operation.SelectCompanies },
    };

    private static Operation OperationOf(Kind kind) {
      Operation named;
      if (Named.TryGetValue(kind, out named))
        return named;
      string name = kind.ToString();
      string plural = name.EndsWith("y") ? name.Substring(0, name.Length - 1) + "ies" : name + "s";
      string[] candidates = {
        "Select" + name,
        "Insert" + plural,
        name.EndsWith("Delete") ? "Delete" + name.Substring(0, name.Length - 6) : null,
      };
      foreach (string candidate in candidates) {
        Operation operation;
        if (candidate != null && Enum.TryParse(candidate, out operation) && HubSpotApi.GetUrl(operation).Length > 0)
          return operation;
      }
      return Operation.None;
    }

    /// <summary>
    /// The tables whose kind HubSpotUpdateHandler updates a record at (Engagements: "/" + id; Products, LineItems: the id
    /// straight after the address's "/"): their kind's address is the record address, as the
    /// plural kinds of Contacts, Companies, Deals and Tickets are; their rows, paging and address (Read) stay those of the listing.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<Kind, Operation> RecordAddresses = new System.Collections.Generic.Dictionary<Kind, Operation> {
      { Kind.Engagements, Operation.UpdateEngagements }, { Kind.Products, Operation.UpdateProducts },
      { Kind.LineItems, Operation.UpdateLineItems },
    };

    /// <summary>The listings of the tables whose own kind (HubSpotCriteriaBuilder's when no condition picks another) BaseAddress gives a create or update address.</summary>
    private static readonly System.Collections.Generic.Dictionary<Kind, Operation> TableListings = new System.Collections.Generic.Dictionary<Kind, Operation> {
      { Kind.Contacts, Operation.SelectContacts }, { Kind.Companies, Operation.SelectCompanies }, { Kind.Deals, Operation.SelectDeals },
      { Kind.Tickets, Operation.SelectTickets }, { Kind.Engagements, Operation.SelectEngagements }, { Kind.Products, Operation.SelectProducts },
      { Kind.LineItems, Operation.SelectLineItems },
    };

    /// <summary>The address a table is read at, from the one HubSpotCriteriaBuilder gives (BaseAddress + "?..."): for a table's own kind its listing.</summary>
    public static string Read(string url, Kind kind) {
      Operation listing;
      return TableListings.TryGetValue(kind, out listing) && url.StartsWith(BaseAddress(kind) + "?") ? HubSpotApi.GetUrl(listing) + url.Substring(BaseAddress(kind).Length) : url;
    }

    /// <summary>The base address of a request kind; "" when HubSpotApi maps none.</summary>
    public static string BaseAddress(Kind kind) {
      // A record read's id follows the address after one "/" (HubSpotTwoPhaseReader.BuildUrl).
      if (Records.ContainsKey(kind))
        return HubSpotApi.GetUrl(Records[kind]).TrimEnd('/');
      if (RecordAddresses.ContainsKey(kind))
        return HubSpotApi.GetUrl(RecordAddresses[kind]);
      // HubSpotApi's "suffix" is not part of the address (HubSpotCriteriaBuilder: vid + "/profile?" for the ...ById kinds that have one):
      // it is the path of the rows below the reply's row path (ListPath).
      return HubSpotApi.GetUrl(Listing(kind));
    }

    /// <summary>
    /// The path of the rows below a kind's row path ("/form-submissions" below "/json/contacts"); "" when the elements
    /// at the row path are the rows. HubSpotSelect's ActionLookup.GetListPath: HubSpotApi's GetUrlSuffix.
    /// </summary>
    public static string ListPath(Kind kind) {
      Kind listed;
      return HubSpotApi.GetUrlSuffix(Listing(ListedAs.TryGetValue(kind, out listed) ? listed : kind));
    }

    /// <summary>The path of the rows in the reply of a request kind ("/json" when the reply is the row).</summary>
    public static string RowsPath(Kind kind) {
      return HubSpotApi.GetDataPath(Listing(kind));
    }

    /// <summary>
    /// The table kinds that HubSpotTwoPhaseReader reads in two phases (Contacts bs, Companies z, Deals K, Tickets Z, ContactPropertiesHistory cmd, whose
    /// contacts are read 25 by vid (bc) with their properties' versions; the recently
    /// updated email campaigns, whose listing gives their ids and times): the HubSpotApi listing their ids are read
    /// from, and the kind that reads one record by id.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<Kind, Operation> IdListings = new System.Collections.Generic.Dictionary<Kind, Operation> {
      { Kind.bs, Operation.SelectContacts }, { Kind.z, Operation.SelectCompanies },
      { Kind.K, Operation.SelectDeals }, { Kind.Z, Operation.SelectTickets }, { Kind.cmd, Operation.SelectContacts },
    };
    private static readonly System.Collections.Generic.Dictionary<Kind, Kind> ById = new System.Collections.Generic.Dictionary<Kind, Kind> {
      { Kind.bs, Kind.bf }, { Kind.z, Kind.bz }, { Kind.K, Kind.bd }, { Kind.Z, Kind.I }, { Kind.EmailCampaignsRecentlyUpdated, Kind.EmailCampaignById }, { Kind.cmd, Kind.bc },
    };
    /// <summary>The single-record reads: the record's id follows the address (HubSpotTwoPhaseReader.BuildUrl).</summary>
    private static readonly System.Collections.Generic.Dictionary<Kind, Operation> Records = new System.Collections.Generic.Dictionary<Kind, Operation> {
      { Kind.bf, Operation.SelectContactByVid }, { Kind.bz, Operation.SelectCompanyById },
      { Kind.bd, Operation.SelectDealById }, { Kind.I, Operation.SelectTicketById }, { Kind.EmailCampaignById, Operation.SelectEmailCampaignById },
      { Kind.EngagementScheduledTasksById, Operation.SelectEngagementById },
    };
    /// <summary>
    /// The record reads whose rows lie below the record as below each record of a listing (HubSpotCriteriaBuilder: WHERE EngagementId = x
    /// reads the engagement by its id, as EngagementById does; its scheduled tasks are the rows, as in the tasks listing):
    /// the listing kind whose list path they take.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<Kind, Kind> ListedAs = new System.Collections.Generic.Dictionary<Kind, Kind> {
      { Kind.EngagementScheduledTasksById, Kind.EngagementScheduledTasks },
    };

    /// <summary>The table kind of a table HubSpotTwoPhaseReader reads (None for the others).</summary>
    public static Kind TableKind(string table) {
      switch ((table ?? "").ToLowerInvariant()) {
        case "contacts": return Kind.bs;
        case "companies": return Kind.z;
        case "deals": return Kind.K;
        case "tickets": return Kind.Z;
        default: return Kind.None;
      }
    }

    private static Operation Listing(Kind kind) {
      Operation op;
      if (IdListings.TryGetValue(kind, out op) || Records.TryGetValue(kind, out op))
        return op;
      return OperationOf(kind);
    }

    /// <summary>The kind that lists a table's ids (the table kind itself).</summary>
    public static Kind IdListingKind(Kind kind) {
      return kind;
    }

    /// <summary>The kind that reads one record of a table by its id.</summary>
    public static Kind RecordKind(Kind kind) {
      Kind record;
      return ById.TryGetValue(kind, out record) ? record : kind;
    }

    /// <summary>The paging parameter of a kind's listing (vidOffset, offset); "" when it has none.</summary>
    public static string PagingParameter(Kind kind) {
      return Records.ContainsKey(kind) ? "" : HubSpotApi.GetPagingParameter(Listing(kind));
    }

    /// <summary>The page-size parameter of a kind's listing (count, limit); "" when it has none.</summary>
    public static string PageSizeParameter(Kind kind) {
      return Records.ContainsKey(kind) ? "" : HubSpotApi.GetLimitParameter(Listing(kind));
    }

    /// <summary>The page size of a kind's listing.</summary>
    public static int PageSize(Kind kind) {
      return HubSpotApi.GetPageSize(Listing(kind));
    }
  }
}

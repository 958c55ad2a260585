using System;
using HubSpotProvider;
using Operation = HubSpotProvider.HubSpotApi.Operation;

namespace dho210N {
  /// <summary>
  /// The handlers' names for the HubSpot addresses: H gives the base address of a request kind and
  /// q the path of its rows, both read from HubSpotApi's tables through the operation of the same
  /// name (Contacts: SelectContacts; Contact: InsertContacts; ContactsDelete: DeleteContacts;
  /// DealById: SelectDealById).
  /// </summary>
  internal class FzI {
    /// <summary>The request kinds (tables and single-record addresses) the handlers name.</summary>
    public enum iu {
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

    public static dynamic V;
    public static dynamic R;
    public static dynamic cnr;
    public static dynamic G;

    /// <summary>
    /// The kinds whose operation the name alone does not give: a table's singular kind is the
    /// address of its property definitions (FzH reads the columns there), its plural kind the
    /// address its records are created at (Fzs, LtL); pq, pv and qR are the record addresses that
    /// LtL updates contacts, companies and deals at, Delete the one HubSpotDeleteOperationResultHandler
    /// deletes companies at.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<iu, Operation> Named = new System.Collections.Generic.Dictionary<iu, Operation> {
      { iu.Contact, Operation.SelectContactProperties }, { iu.Company, Operation.SelectCompanyProperties },
      { iu.Deal, Operation.SelectDealProperties }, { iu.Ticket, Operation.SelectTicketProperties },
      { iu.Contacts, Operation.InsertContacts }, { iu.Companies, Operation.InsertCompanies },
      { iu.Deals, Operation.InsertDeals }, { iu.Tickets, Operation.InsertTickets },
      { iu.pq, Operation.UpdateContacts }, { iu.pv, Operation.UpdateCompanies }, { iu.qR, Operation.UpdateDeals },
      { iu.Delete, Operation.DeleteCompanies },
    };

    private static Operation OperationOf(iu kind) {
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

    /// <summary>The base address of a request kind; "" when HubSpotApi maps none.</summary>
    public static string H(iu kind) {
      return HubSpotApi.GetUrl(OperationOf(kind));
    }

    /// <summary>The path of the rows in the reply of a request kind ("/json" when the reply is the row).</summary>
    public static string q(iu kind) {
      return HubSpotApi.GetDataPath(OperationOf(kind));
    }

    public static dynamic J(params object[] a) { return null; }
    public static dynamic w(params object[] a) { return null; }
    public static dynamic g(params object[] a) { return null; }
    public static dynamic k(params object[] a) { return null; }
    public static dynamic A(params object[] a) { return null; }
  }
}

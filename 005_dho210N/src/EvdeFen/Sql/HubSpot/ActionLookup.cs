using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>
  /// Written from its callers in this part; its members are compile-only (plain, no behaviour yet; HubSpotSelect is not
  /// reached). They are HubSpotApi's tables for an action's operation, which HubSpotAddresses reads for the handlers' kinds: GetUrl
  /// (GetUrl), GetRepeatCollection (GetDataPath), GetListPath (GetUrlSuffix: the rows below the repeat collection, HubSpotAddresses.ListPath),
  /// GetOffsetParameter (GetPagingParameter), GetLimit (GetPageSize), GetLimitParam (GetLimitParameter).
  /// </summary>
  internal class ActionLookup {
    public enum HubSpotActionKeys { None, AllCompanies, AllContacts, AllDeals, AllTickets, Analytics, BatchReadObjects, CompaniesWithHistory, CompanyContacts, ContactStatistics, ContactsBatchById, ContactsByEmailBatch, ContactsByUtk, CrmAssociations, DealPipelines, DealsWithHistory, EmailSubscriptionStatus, EmailSubscriptionTypes, FormFields, FormSubmissions, LineItems, ListContacts, ListMemberships, Owners, RecentContacts, RecentlyCreatedCompanies, RecentlyCreatedContacts, RecentlyCreatedDeals, RecentlyModifiedCompanies, RecentlyModifiedDeals, SearchContacts, SearchDeals, SearchEngagements, SocialMediaMessages, Workflows }
    public static dynamic GetLimit(params object[] a) { return null; }
    public static dynamic GetLimitParam(params object[] a) { return null; }
    public static dynamic GetListPath(params object[] a) { return null; }
    public static dynamic GetUrl(params object[] a) { return null; }
    public static dynamic GetRepeatCollection(params object[] a) { return null; }
    public static dynamic GetOffsetParameter(params object[] a) { return null; }
  }
}

/*
 * Keeps the provider's error texts and turns message ids into exceptions. The constructor fills a
 * map from message id to display text; most entries map a text to itself, while a few ids map to
 * reworded text. Create hands the shared Instance to Messages.Create, which is expected to call
 * back into GetMessage for the text. GetMessage falls back to the id itself when the message kind
 * is not custom or the id is not in the map.
 */
using System;
using System.Linq;
using EvdeFen.Sql;

namespace dho210N
{
	class HubSpotMessages : MessageCatalog
	{
		/// <summary>
		/// The key is the id that callers pass to Create, and the value is the text shown; ids
		/// containing {0} are stored with the placeholder as written.
		/// </summary>
		private HashMap<string, string> ErrorMessages = null;

		protected internal HubSpotMessages()
		{
			// initialize custom error messages
			ErrorMessages = new HashMap<string, string>();

			ErrorMessages.add("The number of input parameter names must match the number of parameter values.", "The number of input parameter names must match the number of parameter values.");
			ErrorMessages.add("A value is required for {0}.", "A value is required for {0}.");
			ErrorMessages.add("All queries against HubSpot must be authenticated.", "All queries against HubSpot must be authenticated.");
			ErrorMessages.add("The HubId must be specified to retrieve an access token.", "The HubId must be specified to retrieve an access token.");
			ErrorMessages.add("Joins are not currently supported.", "Joins are not currently supported.");
			ErrorMessages.add("GROUP BY is not currently supported.", "GROUP BY is not currently supported.");
			// The displayed text differs from its key here; callers must still pass the key text
			// exactly.
			ErrorMessages.add("The WHERE and ORDER BY clauses cannot both be used in the same statement when querying data from HubSpot.", "Only a WHERE clause or the ORDER BY clause, can be used when querying data from HubSpot. Both clauses cannot be used at the same time.");
			ErrorMessages.add("Only one ORDER BY statement can be specified when selecting data from HubSpot.", "Only one ORDER BY statement can be specified when selecting data from HubSpot.");
			ErrorMessages.add("When querying Contacts, only LastModifiedDate DESC and CreatedDate DESC can be used in the ORDER BY.", "When querying Contacts, only LastModifiedDate DESC and CreatedDate DESC can be used in the ORDER BY.");
			ErrorMessages.add("ORDER BY is not supported for the {0} table.", "ORDER BY is not supported for the {0} table.");
			ErrorMessages.add("When querying EmailCampaigns, data can only be filtered by Id.", "When querying EmailCampaigns, data can only be filtered by Id.");
			ErrorMessages.add("Invalid query. See the help for more information on the supported queries.", "Invalid query. See the help for more information on the supported queries.");
			ErrorMessages.add("When querying Contacts, data can be filtered by VID, Email, UserToken, ListId, or AssociatedCompanyId.", "When querying Contacts, data can be filtered by VID, Email, UserToken, ListId, or AssociatedCompanyId.");
			ErrorMessages.add("When querying CompanyProperties, data can only be filtered by Name.", "When querying CompanyProperties, data can only be filtered by Name.");
			ErrorMessages.add("When querying ContactProperties, data can only be filtered by GroupName or Name.", "When querying ContactProperties, data can only be filtered by GroupName or Name.");
			ErrorMessages.add("When querying CompanyPropertyGroups, data can only be filtered by Name.", "When querying CompanyPropertyGroups, data can only be filtered by Name.");
			ErrorMessages.add("When querying ContactPropertyGroups, data can only be filtered by Name.", "When querying ContactPropertyGroups, data can only be filtered by Name.");
			ErrorMessages.add("When querying ContactsInList, data can only be filtered by ListId.", "When querying ContactsInList, data can only be filtered by ListId.");
			ErrorMessages.add("When querying ContactLists, data can be filtered by ListId or IsDynamic.", "When querying ContactLists, data can be filtered by ListId or IsDynamic.");
			ErrorMessages.add("When querying EmailSubscriptions, data can only be filtered by Email.", "When querying EmailSubscriptions, data can only be filtered by Email.");
			ErrorMessages.add("When querying Forms, data can be filtered by Id.", "When querying Forms, data can be filtered by Id.");
			ErrorMessages.add("When querying Forms, data can only be filtered by City, Country, or Region.", "When querying Forms, data can only be filtered by City, Country, or Region.");
			ErrorMessages.add("When querying Companies, data can only be filtered by Id.", "When querying Companies, data can only be filtered by Id.");
			ErrorMessages.add("When querying ProspectActivity, data can only be filtered by Slug.", "When querying ProspectActivity, data can only be filtered by Slug.");
			ErrorMessages.add("When querying SocialMediaChannels, data can only be filtered by ChannelGuid.", "When querying SocialMediaChannels, data can only be filtered by ChannelGuid.");
			ErrorMessages.add("When querying SocialMediaMessages, data can only be filtered by MessageGuid, Status, CreatedAt, or ChannelGuid.", "When querying SocialMediaMessages, data can only be filtered by MessageGuid, Status, CreatedAt, or ChannelGuid.");
			ErrorMessages.add("When querying Workflows, data can only be filtered by Id.", "When querying Workflows, data can only be filtered by Id.");
			ErrorMessages.add("No filters can be used with {0} in the HubSpot API.", "No filters can be used with {0} in the HubSpot API.");
			ErrorMessages.add("The property Name must begin with a lowercase character and can only contain lowercase characters and digits in the name.", "The property Name must begin with a lowercase character and can only contain lowercase characters and digits in the name.");
			// This entry and the Test Connection entry below also show reworded text rather than
			// their keys.
			ErrorMessages.add("A table name was not specified for the stored procedure {0}.", "There is a problem with the stored procedure. A table name was not specified for the stored procedure {0}.");
			ErrorMessages.add("The stored procedure {0} could not be executed with the defined table name.", "The stored procedure {0} could not be executed with the defined table name.");
			ErrorMessages.add("The service specified in the Test Connection Service property is not supported. You can select Contacts, Events, Prospects, or Settings.", "The service specified in the Test Connection Service property is not supported. Select Contacts, Events, Prospects, or Settings.");
			ErrorMessages.add("A Name must be specified in order to insert a new Setting.", "A Name must be specified in order to insert a new Setting.");
			ErrorMessages.add("Contacts cannot be updated from the ContactsInList table. Use the Contacts table to update Contacts.", "Contacts cannot be updated from the ContactsInList table. Use the Contacts table to update Contacts.");
		}

		/// <summary>
		/// Example: with message equal to Messages.Custom and the WHERE/ORDER BY id, the reworded
		/// text is returned; with any other message kind, or an id missing from the map, the id
		/// comes back unchanged.
		/// </summary>
		public string GetMessage(string message, string messageId)
		{
			string message2 = messageId;

            if (message.Equals(Messages.Custom))
            {
                var customMessage = ErrorMessages.get(messageId);
                if (!Utils.IsNulls(customMessage))
                {
                    message2 = customMessage;
                }
            }

			return message2;
		}

		/// <summary>
		/// The params array is passed to Messages.Create unchanged together with the method name
		/// and id.
		/// </summary>
		public static LocalizedException Create(string method, string messageId, params object[] args)
		{
            return Messages.Create(Instance, method, messageId, args);
		}

		/// <summary>
		/// A single shared catalog, created when the class is first used and reused by every Create
		/// call.
		/// </summary>
		public static HubSpotMessages Instance = new HubSpotMessages();
	}
}

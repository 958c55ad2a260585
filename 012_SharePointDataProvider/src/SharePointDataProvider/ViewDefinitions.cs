/*
 * Writes a fixed set of ten VIEW rows without sending any request. There is one row per REST
 * endpoint, such as site groups, users, role definitions, files, lists, attachments, subsites and
 * role assignments. Each row records the endpoint in other:TableHref along with an entity name,
 * which TableMetadataBuilder uses to map views to their column definitions.
 */
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	// Describe 'views', which are in fact a representation of REST endpoints.
	internal class ViewDefinitions : ViewProviderBase, IOperation
	{
		#region Endpoint Overrides
		
		public void Execute(RequestContext requestObject)
		{
			this.PrepareRequest(requestObject);
			AuthSettingsProvider.ConfigureConnection((IDataConnection)siteConnection, requestObject, requestSettings);
			// The site url setting adds no slash, so siteUrl must end with one, as every
			// concatenated href below assumes.
			requestSettings.SetValue("url", siteUrl + "_api");
			
			// The easy ones first.
			this.WriteView(requestObject, @"Groups", siteUrl + "_api/web/SiteGroups", @"EntitySet", 
			       @"Groups1"
				);

			// Some hrefs are site-relative and hold two endpoints separated by a semicolon, the
			// second with a {GroupId}, {List} or {PrincipalId} placeholder. Others are prefixed
			// with siteUrl.
			this.WriteView(requestObject, @"Users", @"_api/web/SiteUsers;_api/web/SiteGroups/GetById({GroupId})/Users", @"EntitySet",
			       @"Users1"
				);
				
			this.WriteView(requestObject, @"Roles", siteUrl + "_api/web/RoleDefinitions", @"EntitySet",
			       @"RoleDefinitions"
				);
				
			this.WriteView(requestObject, @"Files", siteUrl + "_api/files", @"EntitySet", 
			       @"Files"
				);
				
			this.WriteView(requestObject, @"Lists", siteUrl + "_api/web/Lists", @"EntitySet", 
			       @"Lists"
				);
				
			// Attachments needs both {List} and {ItemID} in its single href.
			this.WriteView(requestObject, @"Attachments", siteUrl + "_api/web/lists/getbytitle('{List}')/items({ItemID})/AttachmentFiles", @"EntitySet", 
			       @"AttachmentFiles"
				);
				
			this.WriteView(requestObject, @"SubSites", siteUrl + @"_api/web/webs", @"EntitySet", 
			       @"Webs"
				);
				
			this.WriteView(requestObject, @"RoleAssignments", @"_api/web/RoleAssignments?$expand=Member,RoleDefinitionBindings;_api/web/lists/getbytitle('{List}')/RoleAssignments?$expand=Member,RoleDefinitionBindings", @"EntitySet", 
			       @"RoleAssignments"
				);

			this.WriteView(requestObject, @"RoleAssignmentMember", @"_api/Web/RoleAssignments/GetByPrincipalId('{PrincipalId}')/Member?$expand=Member,RoleDefinitionBindings;_api/Web/lists/getbytitle('{List}')/RoleAssignments/GetByPrincipalId('{PrincipalId}')/Member?$expand=Member,RoleDefinitionBindings", @"EntitySet", 
			       @"Member"
				);
				
			this.WriteView(requestObject, @"RoleDefinitionBindings", @"_api/Web/RoleAssignments/GetByPrincipalId('{PrincipalId}')/RoleDefinitionBindings?$expand=Member,RoleDefinitionBindings;_api/Web/Lists/getbytitle('{List}')/RoleAssignments/GetByPrincipalId('{PrincipalId}')/RoleDefinitionBindings?$expand=Member,RoleDefinitionBindings", @"EntitySet", 
			       @"RoleDefinitionBindings"
				);
			
		}
		
		private void WriteView(RequestContext requestObject, string name, string href, string entityKind, string entity)
		{
			requestObject.SetOutputValue("BaseCatalogName", siteConnection.GetCatalogName());
			requestObject.SetOutputValue("BaseSchemaName", siteConnection.GetSchemaName());
			requestObject.SetOutputValue("TableName", name);
			// Rows match ListTableLoader.WriteTable except for the VIEW type and the absence of
			// other:itemcount and other:islist. As a result, ListQueryRewriter's item limit never
			// skips a view, and only the view named Lists gets ExpandAll.
			requestObject.SetOutputValue("TableType", @"VIEW");

			requestObject.SetOutputValue("other:TableRealName", name);
			requestObject.SetOutputValue("other:TableHref", href);
			requestObject.SetOutputValue("other:TableKind", entityKind);
			requestObject.SetOutputValue("entity", entity);
			requestObject.PushOutput();
		}
		
		#endregion
		
		public string GetSourceTag()
		{
			string text = null;
			return text;
		}
	}
}

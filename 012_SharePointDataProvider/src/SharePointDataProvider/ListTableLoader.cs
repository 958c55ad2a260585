/*
 * Lists the site's SharePoint lists as tables. LoadLists points the request settings at the lists
 * endpoint and runs ListCollectionReader with this object as the callback, so each entry arrives
 * through CollectListItem into the lists field. Each collected list is then written as one TABLE
 * row. Depending on CacheWriter checks, Execute may also add the fixed views from ViewDefinitions.
 */
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	// Describe 'tables', which are in fact a representation of list endpoints.
	internal class ListTableLoader : ListProviderBase, IOperation
	{
		/// <summary>
		/// Filled only during the Go call in LoadLists, and replaced with a new list on each load.
		/// </summary>
		private ItemList<ConnectionParameters> lists;
	
		#region Endpoint Overrides
		
		public void Execute(RequestContext requestObject)
		{
			if (CacheWriter.gr(requestObject))
			{
				LoadLists(requestObject);
			}
			
			// 'Files' and 'Folders' are separate endponits than 'lists' apparently.
			if (CacheWriter.gi(requestObject))
			{
				AddViewDefinitions(requestObject);
			}
		}

		private void LoadLists(RequestContext requestObject)
		{
			((HandlerBase)this).PrepareRequest(requestObject);
			ddp = false;
			AuthSettingsProvider.ConfigureConnection((IDataConnection)siteConnection, requestObject, requestSettings);
			// This value is overwritten by the lists endpoint before the request runs. Both
			// concatenations add no slash, so siteUrl has to end with one.
			requestSettings.SetValue("url", siteUrl + "_api");
			
			lists = new ItemList<ConnectionParameters>();
			requestSettings.SetValue("url", siteUrl + "_api/lists");
			requestSettings.SetValue("repeatElementXPath", "/feed/entry/");
			handlerContext.Go(new ListCollectionReader(), requestSettings, this);
			
			// Process the lists.
			foreach (ConnectionParameters list in lists)
			{
				string listTitle = list.GetValue("content_properties_title");
				string entityType = list.GetValue("content_properties_ListItemEntityTypeFullName");
				// When y matches, every SP.Data. occurrence is removed, so SP.Data.TasksListItem
				// becomes TasksListItem. The result becomes the entity value that
				// TableMetadataBuilder keys tables by.
				if (StringHelper.y(entityType, "SP.Data.", true))
				{
					entityType = StringHelper.Replace(entityType, @"SP.Data.", "");
				}
				string href = siteUrl + "_api/" + list.GetValue("link@href") + "/Items";
				this.WriteTable(requestObject, listTitle, href, @"EntitySet",
				       entityType, list.GetValue("content_properties_EntityTypeName"), list.GetValue("content_properties_ItemCount"));
			}
		}

		private void AddViewDefinitions(RequestContext requestObject)
		{
			requestObject.aT(new ViewDefinitions(), requestObject.mx());
		}
		
		#endregion

		#region Rest Callback
		
		public override void CollectListItem(ConnectionParameters entry)
		{
			lists.Add(entry);
		}
		
		#endregion
		
		#region Custom
		
		private void WriteTable(RequestContext requestObject, string name, string href, string entityKind, string entity, string entityTypeName, string itemCount)
		{
			requestObject.SetOutputValue("BaseCatalogName", siteConnection.GetCatalogName());
			requestObject.SetOutputValue("BaseSchemaName", siteConnection.GetSchemaName());
			requestObject.SetOutputValue("TableName", name);
			requestObject.SetOutputValue("TableType", @"TABLE");

			requestObject.SetOutputValue("other:TableRealName", name);
			requestObject.SetOutputValue("other:TableHref", href);
			requestObject.SetOutputValue("other:TableKind", entityKind);
			requestObject.SetOutputValue("entity", entity);
			requestObject.SetOutputValue("other:entitytypename", entityTypeName);
			// other:itemcount feeds the 4950-item check in ListQueryRewriter, and other:islist
			// makes it request ExpandAll.
			requestObject.SetOutputValue("other:itemcount", itemCount);
			requestObject.SetOutputValue("other:islist", "true");
			requestObject.PushOutput();
		}
		
		public string GetSourceTag()
		{
			string text = "";
			return text;
		}
		#endregion
	}
}

using EvdeFen.Sql;

namespace SharePointDataProvider
{
	// Describe 'tables', which are in fact a representation of list endpoints.
	internal class ListTableLoader : ListProviderBase, IOperation
	{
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
			((HandlerBase)this).d(requestObject);
			ddp = false;
			AuthSettingsProvider.ConfigureConnection((IDataConnection)siteConnection, requestObject, requestSettings);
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
			requestObject.ab("BaseCatalogName", siteConnection.GetCatalogName());
			requestObject.ab("BaseSchemaName", siteConnection.GetSchemaName());
			requestObject.ab("TableName", name);
			requestObject.ab("TableType", @"TABLE");

			requestObject.ab("other:TableRealName", name);
			requestObject.ab("other:TableHref", href);
			requestObject.ab("other:TableKind", entityKind);
			requestObject.ab("entity", entity);
			requestObject.ab("other:entitytypename", entityTypeName);
			requestObject.ab("other:itemcount", itemCount);
			requestObject.ab("other:islist", "true");
			requestObject.mV();
		}
		
		public string GetSourceTag()
		{
			string text = "";
			return text;
		}
		#endregion
	}
}

/*
 * Pushes one TABLE row, with catalog and schema names, for each of the five fixed HubSpot table
 * names, but only when gg.Xv(schema) returns true.
 */
namespace dho210N
{
	internal class HubSpotListTablesHandler : HubSpotRequestHandler, IO
	{
		private static string[] TableNames;

		static HubSpotListTablesHandler()
		{
			TableNames = new string[] {"Contacts", "ContactsInList", "Companies", "Deals", "Tickets"};
		}

		public void ez(HubSpotOperationContext schema)
		{
			if (gg.Xv(schema))
			{
				// The connection is taken from the context before the loop because every row reads
				// its catalog and schema names from it.
				this.a = (CC)schema.GetObject("connection");
				for (int index = 0; index < TableNames.Length; )
				{
					schema.SetOutput("tablename", TableNames[index]);
					schema.SetOutput("BaseCatalogName", this.a.GetCatalogName());
					schema.SetOutput("BaseSchemaName", this.a.GetSchemaName());
					schema.SetOutput("TableType", "TABLE");
					schema.PushItem();
					index++;
				}
			}
		}

		public string fl()
		{
			return "";
		}
	}
}

/*
 * Configures Azure storage connections. ApplyAttributes switches to internal OAuth with a callback
 * only when authscheme is "oauth", then defers to the base. OnAfterConfigure checks the storage
 * properties and copies any shared access signature onto the item.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	internal class AzureStorageSettings : OAuthConnectorBase
	{

		public override void ApplyAttributes()
		{
						if (StringUtil.EqualsIgnoreCase(Connection.GetConnectionProperty("authscheme"), "oauth"))
			{
				AuthMode = AuthMode2.InternalOAuth;
				ClientId = "<AZURE_CLIENT_ID>";
				ClientSecret = "<AZURE_CLIENT_SECRET>";
				UseCallback = true;
			}
			base.ApplyAttributes();
		}
		public override void OnAfterConfigure()
		{
						CheckProperty("Directory");
			CheckProperty("ChunkSize");
			CheckProperty("MaxThreads");
			CheckProperty("IncludeSubDirectories");
						CheckPropertyRequired("Account", true);
			CheckProperty("AccessKey");
			CheckPropertyRequired("FileSystem", true);
						CheckPropertyValue("AzureEnvironment", "GLOBAL" + "," + "CHINA" + "," + "USGOVT" + "," + "USGOVTDOD" + "," + "GERMANY");
			if (! StringUtil.IsNullOrEmpty(Connection.GetConnectionProperty("SharedAccessSignature")))
			{
				string sas = Connection.GetConnectionProperty("SharedAccessSignature");
				// A signature that starts with "?", such as "?sv=x", is handled with offset 1,
				// while "sv=x" is stored as given.
				if (sas.StartsWith("?"))
				{
					sas = StringSlicer.P(sas,1);
				}
				Item.SetAttr("SharedAccessSignature", sas);
			}
		}
	}
}

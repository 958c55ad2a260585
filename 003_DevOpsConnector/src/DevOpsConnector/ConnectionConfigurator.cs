/*
 * Prepares the connection settings before any request is made. After Bind, it copies the
 * connection properties, checks the API version, and picks an authentication path from the edition
 * and authscheme. On-premise connections must use Basic with a URL, user and personal access
 * token. Cloud connections use either OAuth against Azure login URLs for the chosen environment
 * and tenant, or Basic with the token alone. An Analytics schema then rewrites url to the OData
 * endpoint, and WriteAuthSettings runs last so that it sees every value set above.
 */
using EvdeFen.Sql;
using System;

using EvdeFen;
using DevOpsConnector;

using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	// custom class to define values specific to OAuth Authentication.
	// used to reduce time for configuration by providing the url and keys
	// used to allow to configure any Azure cloud environment.
	internal class ConnectionConfigurator : AuthenticatedConnectorBase {
		
		public override void Initialize(IRequestContext context, EvdeFen.Sql.IDataConnection connection, DataRow2 properties) {
			ServerUrl = "YOUR_APP_ID";
			this.UserName = "YOUR_APP_SECRET";
			Bind(context, connection, properties);
			CopyPropertyOptional("Organization", true);
			CopyProperty("ProjectId");
			CopyProperty("authscheme");
			CopyProperty("AzureDevOpsEdition");

			// Only 5.1 and 6.0 pass this check; any other AzureDevOpsServiceAPI value stops
			// initialization with a 500 error that names the allowed values.
			if (!StringUtil.yk(new[] {"5.1", "6.0"}, connection.GetConnectionProperty("AzureDevOpsServiceAPI"))) {
				throw ErrorMessages.Create("500", "Invalid {0} connection String value. The values supported {1}", new object[]{"AzureDevOpsServiceAPI", "5.1, 6.0"});
			}
			
			// The on-premise edition accepts Basic only and maps the personal access token to the
			// password property.
			if (StringUtil.yr(connection.GetConnectionProperty("AzureDevOpsEdition"), "AzureDevOps OnPremise")) {
				if (StringUtil.yr(connection.GetConnectionProperty("authscheme"), "Basic")) {
					CopyPropertyUsingDefault("URL", true, true);
					CopyPropertyOptional("user", true);
					CopyPropertyOptional("PersonalAccessToken", true);

					properties.KU("user", connection.GetConnectionProperty("user"));
					properties.KU("password", connection.GetConnectionProperty("PersonalAccessToken"));
				} else {
					throw ErrorMessages.Create("500", "On Premise Edition supports only Basic Auth Scheme.");
				}
			} else {	
				// A cloud authscheme other than OAuth or Basic matches neither branch, so no
				// AuthType or user is set here.
				if (StringUtil.yr(connection.GetConnectionProperty("authscheme"), "OAuth")) {
					CopyProperty("AzureTenant");
					SetPropertyValue("AzureEnvironment", "GLOBAL, CHINA, GERMANY, USGOVT");
					UseCallback = true;
					
					this.AuthType = AuthTypeKind.OAuth;
					
					var azureEnvironment = (StringUtil.yG(connection.GetConnectionProperty("AzureEnvironment"), "GLOBAL")).ToUpper();
					var azureTenant = StringUtil.yG(connection.GetConnectionProperty("AzureTenant"), "common");
					AuthorizeUrl = AzureLoginUrls.AuthorizeUrl(azureEnvironment, azureTenant, 1);
					AccessTokenUrl = AzureLoginUrls.TokenUrl(azureEnvironment, azureTenant, 1);
				} else if (StringUtil.yr(connection.GetConnectionProperty("authscheme"), "Basic")) {
					CopyPropertyOptional("PersonalAccessToken", true);
					this.AuthType = AuthTypeKind.Basic;

					// Cloud Basic sends the personal access token as the user value; no password
					// property is set in this branch.
					properties.KU("user", connection.GetConnectionProperty("PersonalAccessToken"));
				}
			}

			// An Analytics schema without a projectid fails with a 400 before any URL is built.
			if (StringUtil.yr(connection.GetConnectionProperty("schema"), "Analytics")) {
				if (StringUtil.QL(properties.Dz("projectid"))) {
					throw new DataAccessException("400", "ProjectId is Required to access Analytics service.");
				}
				properties.KU("url", (StringUtil.yr(connection.GetConnectionProperty("AzureDevOpsEdition"), "AzureDevOps OnPremise") ? properties.Dz("url") : "https://analytics.dev.azure.com") + "/" + properties.Dz("Organization") + "/" + properties.Dz("projectid") + "/_odata/v1.0");
			}
			this.WriteAuthSettings();
		}
	}
}

namespace DevOpsConnector
{
	using EvdeFen.Sql;

	internal class AzureAuthenticator
	{
		//
		// autorest.cs and the Connect.cs on the API now have logic to try and parse these out.
		// These are to be used if the API does not provide them.
		//

		//1. Provide message_location so we can output the AAD Error good and proper to the user
		private static string[] ErrorMessageLocations = new string[] {"/json/error_description"};

		//2. Provide error_codes_location so we can output some sort of actionable data to the user.
		private static string[] ErrorCodesLocations = new string[] {"/json/error_codes"};

		//
		// End
		//

		/// <summary>
		/// Builds the output from all connection properties
		/// </summary>
		/// <param name="input"> properties given </param>
		/// <returns> a collection of all properties and their values </returns>
		public virtual DataRow2 BuildAuthRequest(IRequestContext input)
		{
			DataRow2 properties = input.Dl();
			StringUtil.oC(input.DU(), properties, true); //Get connection config - if it exists

			return AddCommonAuthParameters(input, properties);
		}

		/// <summary>
		/// Builds the output from all connection properties
		/// </summary>
		/// <param name="input"> properties given </param>
		/// <param name="properties"> the collection to fill </param>
		/// <returns> a collection of all properties and their values </returns>
		public virtual DataRow2 AddCommonAuthParameters(IRequestContext input, DataRow2 properties)
		{
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection) input.Di("connection");
			string environment = StringUtil.yG(connection.GetConnectionProperty("AzureEnvironment"), "GLOBAL");
			properties.KU("AzureEnvironment", environment);
			ColumnLister.I(properties, connection);

			//General - Identity
			StringUtil.oI(properties, ErrorMessageLocations, ErrorCodesLocations);

			//1. Authscheme = AzurePassword
			AddPasswordGrant(input, properties);

			//2. Authscheme = AzureADOpenID
			this.AddOpenIdParameters(connection, properties);

			return properties;
		}

		/// <summary>
		/// Get the OAuth Access Cookie Name </summary>
		/// <returns> The OAuth Access Cookie Name </returns>
		public virtual string GetAuthorizationUrl()
		{
			return null;
		}

		/// <summary>
		/// Get the Code Origin </summary>
		/// <returns> The Code Origin </returns>
		public virtual string GetTokenUrl()
		{
			return null;
		}

		/// <summary>
		/// Get the Token Origin </summary>
		/// <returns> The Token Origin </returns>
		public virtual string GetLoginUrl()
		{
			return null;
		}

		/// <summary>
		/// Get the Code Path </summary>
		/// <returns> The Code Path </returns>
		public virtual string GetUserInfoUrl()
		{
			return null;
		}

		/// <summary>
		/// AzurePassword allows you to utilize common Microsoft credentials (e.g. MyUserName@MyAppDomain.onmicrosoft.com and MyPassword123!) to resolve accounts managed by Azure Active Directory.
		/// This boils down to the following constraints:
		/// - Utilizing Common endpoints means that UserManaged Azure AD accounts CAN NOT log in.
		/// -- DEPRECATED: This can be changed by specifying an AzureTenant. This will use a specific endpoint within OAuth.
		/// - Utilizing just Username/Password means that NO MFA can be enabled.
		/// </summary>
		public void AddPasswordGrant(IRequestContext input, DataRow2 properties)
		{
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection) input.Di("connection");
			string authScheme = connection.GetConnectionProperty("authscheme");
			if (StringUtil.yr(authScheme, "AzurePassword"))
			{
				DataRow2 samlResult = input.Dl();
				DataRow2 samlRequest = input.Dl();
				ColumnLister.I(samlRequest, connection);
				samlRequest.KU("user", connection.GetConnectionProperty("user"));
				if (SamlAuthenticator.P(samlRequest, samlResult, connection))
				{
					//Push an OK state so we can continue to connect - we can load a var up that will forcibly try to use the IWA endpoint
					properties.KU("GrantType", "saml_1");
					StringUtil.oC(samlResult, properties, false);
				}
				else
				{
					//If no IWATrimmedDomainUser is specified, then we want to make sure we're using the normal endpoint
					properties.KU("GrantType", "password");
				}
			}
		}

		/// <summary>
		/// AzureADOpenID allows you to utilize standard OAuth 2.0 and OpenID Connect endpoints, which support Multi-Factor and Guest account authentication.
		/// This boils down to the following constraints:
		/// - Azure AD must have sufficient permissions configured to make use of these endpoints.
		/// - The AzureDriver can NOT PASS DOWN A CERTIFICATE AND PASSWORD. That must be done outside the driver, and the bearer token can be passed down. 
		/// - The AzureDriver can NOT PASS DOWN A CERTIFICATE AND PASSWORD. Utilize the command line tools to create an Immutable Object ID + Certificate.
		/// - Common endpoints are not allowed with this option. An AzureTenant must be specified.
		/// 
		/// </summary>
		public void AddOpenIdParameters(EvdeFen.Sql.IDataConnection connection, DataRow2 properties)
		{
			string authScheme = StringUtil.yG(properties.Dz(""), connection.GetConnectionProperty("authscheme"));
			if (StringUtil.yr(authScheme, "AzureADOpenID"))
			{
				//Connecting with the Azure AD OpenID Authscheme requires an Azure AD Tenant.
				if (StringUtil.QL(connection.GetConnectionProperty(AuthSettings.J)))
				{
					throw new DataAccessException("300", "When connecting using the AzureADOpenID Authentication, the AzureTenant must be specified!");
				}

				string scope = connection.GetConnectionProperty("scope");
				properties.KU("scope", StringUtil.yG(scope, "openid offline_access"));

				//Add protocol directive
				properties.KU("oauthendpointversion", "2.0");
			}
		}

		/// <summary>
		/// Azure AD Certificate Authscheme allows you to utilize an Azure AD provisioned certificate to gain access to backing resources.
		/// This boils down to the following constraints:
		/// - Connecting without an AzureTenant is (further) deprecated outside of standard B2C/B2B endpoints. 
		/// </summary>
		public static string CreateJwtAssertion(EvdeFen.Sql.IDataConnection connection)
		{
			int certType = StringUtil.KP(connection.GetConnectionProperty("OAuthJWTCertType"));
			string cert = connection.GetConnectionProperty("oauthjwtcert");
			string certPassword = connection.GetConnectionProperty("OAuthJWTCertPassword");
			string subject = StringUtil.yG(connection.GetConnectionProperty("OAuthJWTSubject"), "*");

			//When utilizing the JWTs, we're going to have to manufacture a response containing the access token we need.
			if (StringUtil.QL(cert))
			{
				throw new DataAccessException("300", "To connect with Azure AD Certificate Authentication, JWT connection properties are required.");
			}

			//Begin assembling request
			string jwt = null;
			var builder = new JwtBuilder((JwtConfig) null, new object());

			//First, we need to tell the cert creator what this is for!
			builder.X(2); //ROPC - The backing method doesn't change regardless of flow.

			//Assemble the rest of the values
			builder.P(certType, cert, certPassword, subject);
			jwt = builder.P();

			//Return base64'ed JSON payload
			return StringUtil.QW(StringUtil.QI(StringUtil.Lc(jwt)));
		}
	}
}

namespace SharePointConnector
{
    /// <summary>
    /// The ConnectionPropertyMetadata specific to the .NET Data Provider. Returns information on Connection Properties.
    /// </summary>
    internal sealed class ConnectionPropertyMetadata : ProviderMetadataBase
    {
        /// <summary>
        /// Returns every connection property as one flat string array, sixteen strings per
        /// property, with no row objects or separators between entries. The field order inside each
        /// group of sixteen is always name, shortdescription, type, default, values, description,
        /// required, category, hierarchical, aspTypeFlags, orderHint, enumType, setTriggers,
        /// enumData, aliasData and findReptlacement, as the trailing comments on each entry label
        /// them. Property k starts at index 16 * k and its field f sits at 16 * k + f. For example,
        /// AuthScheme is the third entry (k = 2), so its name is at index 32, its default "None" at
        /// 35 and its allowed values list at 36.
        /// </summary>
        public string[] GetPropertyTable()
        {
            string[] s= {
			"AccessKey", //name
			"Access Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Your  account access key. This value is accessible from your security credentials page.", //description
			"false", //required
			"Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"2", //orderHint
			"1", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AccessKey",//findReptlacement
			
			"ApiKey", //name
			"Api Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The API Key used to identify the user to IBM Cloud.", //description
			"false", //required
			"Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"4", //orderHint
			"1", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ApiKey",//findReptlacement
			
			"AuthScheme", //name
			"Auth Scheme", //shortdescription
			"string", //type
			"None", //default
			"None,Basic,Auto,Digest,NTLM,Negotiate,OAuth,OAuthJWT,SFTP,FTP,SSLCertificate,AwsRootKeys,AwsIAMRoles,AwsEC2Roles,AwsMFA,AwsTempCredentials,AwsCredentialsFile,AzureAD,AzureServicePrincipal,AzureMSI,OKTA,ADFS,OneLogin,PingFederate,HMAC", //values
			"The type of authentication to use when connecting to remote services.", //description
			"false", //required
			"Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"1", //enumType
			"URI=http://*,https://*", //setTriggers
			"", //enumData
			"", //aliasData
			"AuthScheme",//findReptlacement
			
			"AWSAccessKey", //name
			"AWS Access Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Your AWS account access key. This value is accessible from your AWS security credentials page.", //description
			"true", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"5", //orderHint
			"3", //enumType
			"AuthScheme=AwsRootKeys,AwsIAMRoles", //setTriggers
			"", //enumData
			"", //aliasData
			"AWSAccessKey",//findReptlacement
			
			"AWSPrincipalArn", //name
			"AWS Principal Arn", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The ARN of the SAML Identity provider in your AWS account.", //description
			"false", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"15", //orderHint
			"3", //enumType
			"AuthScheme=ADFS,Okta", //setTriggers
			"", //enumData
			"", //aliasData
			"AWSPrincipalArn",//findReptlacement
			
			"AWSRegion", //name
			"AWS Region", //shortdescription
			"string", //type
			"NORTHERNVIRGINIA", //default
			"OHIO,NORTHERNVIRGINIA,NORTHERNCALIFORNIA,OREGON,CAPETOWN,HONGKONG,MUMBAI,OSAKA,SEOUL,SINGAPORE,SYDNEY,TOKYO,CENTRAL,BEIJING,NINGXIA,FRANKFURT,IRELAND,LONDON,MILAN,PARIS,STOCKHOLM,BAHRAIN,SAOPAULO,GOVCLOUDEAST,GOVCLOUDWEST", //values
			"The hosting region for your Amazon Web Services.", //description
			"true", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"20", //orderHint
			"3", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AWSRegion",//findReptlacement
			
			"AWSRoleARN", //name
			"AWS Role ARN", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Amazon Resource Name of the role to use when authenticating.", //description
			"true", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"10", //orderHint
			"3", //enumType
			"AuthScheme=ADFS,AwsIAMRoles,,AwsEC2Roles,AwsMFA,AwsCredentialsFile,Okta,TemporaryCredentials", //setTriggers
			"", //enumData
			"", //aliasData
			"AWSRoleARN",//findReptlacement
			
			"AWSSecretKey", //name
			"AWS Secret Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Your AWS account secret key. This value is accessible from your AWS security credentials page.", //description
			"true", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"6", //orderHint
			"3", //enumType
			"AuthScheme=AwsRootKeys,AwsIAMRoles", //setTriggers
			"", //enumData
			"", //aliasData
			"AWSSecretKey",//findReptlacement
			
			"AWSSessionToken", //name
			"AWS Session Token", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Your AWS session token.", //description
			"false", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"35", //orderHint
			"3", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AWSSessionToken",//findReptlacement
			
			"AzureAccessKey", //name
			"Azure Access Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The storage key associated with your REST account.", //description
			"true", //required
			"Azure Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"10", //orderHint
			"4", //enumType
			"URI=azureblob://*,azuredatalakestore://*,adl://*,abfs://*,abfss://*", //setTriggers
			"", //enumData
			"", //aliasData
			"AzureAccessKey",//findReptlacement
			
			"AzureEnvironment", //name
			"Azure Environment", //shortdescription
			"string", //type
			"GLOBAL", //default
			"GLOBAL,CHINA,GERMANY,USGOVT,USGOVTDOD", //values
			"The Azure Environment to use when establishing a connection.", //description
			"false", //required
			"Azure Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"30", //orderHint
			"4", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AzureEnvironment",//findReptlacement
			
			"AzureSharedAccessSignature", //name
			"Azure Shared Access Signature", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A shared access key signature that may be used for authentication.", //description
			"true", //required
			"Azure Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"15", //orderHint
			"4", //enumType
			"URI=azureblob://*,azuredatalakestore://*,adl://*,abfs://*,abfss://*", //setTriggers
			"", //enumData
			"", //aliasData
			"AzureSharedAccessSignature",//findReptlacement
			
			"AzureStorageAccount", //name
			"Azure Storage Account", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The name of your Azure storage account.", //description
			"true", //required
			"Azure Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"4", //enumType
			"URI=azureblob://*,azuredatalakestore://*,adl://*,abfs://*,abfss://*", //setTriggers
			"", //enumData
			"", //aliasData
			"AzureStorageAccount",//findReptlacement
			
			"AzureTenant", //name
			"Azure Tenant", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.", //description
			"false", //required
			"Azure Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"20", //orderHint
			"4", //enumType
			"AuthScheme=AzureAD,AzureMSI,AzureServicePrincipal,AzurePassword", //setTriggers
			"", //enumData
			"", //aliasData
			"AzureTenant",//findReptlacement
			
			"BackwardsCompatibilityMode", //name
			"Backwards Compatibility Mode", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"Set BackwardsCompatibilityMode to true to use the XML/JSON functionality and features available in the 2017 version.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"BackwardsCompatibilityMode",//findReptlacement
			
			"BrowsableSchemas", //name
			"Browsable Schemas", //shortdescription
			"string", //type
			"", //default
			"", //values
			"This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.", //description
			"false", //required
			"Schema", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"35", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"BrowsableSchemas",//findReptlacement
			
			"Charset", //name
			"Charset", //shortdescription
			"string", //type
			"UTF-8", //default
			"", //values
			"Specifies the session character set for encoding and decoding character data transferred to and from the REST file. The default value is UTF-8.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Charset",//findReptlacement
			
			"ClientCulture", //name
			"Client Culture", //shortdescription
			"string", //type
			"", //default
			"", //values
			"This property can be used to specify the format of data (e.g., currency values) that is accepted by the client application.  This property can be used when the client application does not support the machine's culture settings. For example, Microsoft Access requires 'en-US'.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ClientCulture",//findReptlacement
			
			"Culture", //name
			"Culture", //shortdescription
			"string", //type
			"", //default
			"", //values
			"This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider. For example, setting Culture='de-DE' will output German formats even on an American machine.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Culture",//findReptlacement
			
			"CustomHeaders", //name
			"Custom Headers", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Other headers as determined by the user (optional).", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"MULTILINE", //aliasData
			"CustomHeaders",//findReptlacement
			
			"CustomUrlParams", //name
			"Custom Url Params", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The custom query string to be included in the request.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CustomUrlParams",//findReptlacement
			
			"DataModel", //name
			"Data Model", //shortdescription
			"string", //type
			"Document", //default
			"Document,FlattenedDocuments,Relational", //values
			"Specifies the data model to use when parsing XML/JSON documents and generating the database metadata.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"4", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DataModel",//findReptlacement
			
			"DataSource", //name
			"Data Source", //shortdescription
			"string", //type
			"", //default
			"", //values
			"This property specifies a URI for the XML/JSON resource location.", //description
			"true", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"FILESELECTOR", //aliasData
			"DataSource",//findReptlacement
			
			"DirectoryRetrievalDepth", //name
			"Directory Retrieval Depth", //shortdescription
			"string", //type
			"-1", //default
			"", //values
			"Limit the subfolders recursively scanned when IncludeSubdirectories is enabled.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DirectoryRetrievalDepth",//findReptlacement
			
			"ExcludeFiles", //name
			"Exclude Files", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Comma-separated list of file extensions to exclude from the set of the files modeled as tables.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ExcludeFiles",//findReptlacement

			"FirewallPassword", //name
			"Firewall Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A password used to authenticate to a proxy-based firewall.", //description
			"false", //required
			"Firewall", //category
			"true", //hierarchical
			"PASSWORD", //aspTypeFlags
			"5", //orderHint
			"25", //enumType
			"FirewallServer=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"FirewallPassword",//findReptlacement
			
			"FirewallPort", //name
			"Firewall Port", //shortdescription
			"int", //type
			"0", //default
			"", //values
			"The TCP port for a proxy-based firewall.", //description
			"false", //required
			"Firewall", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"3", //orderHint
			"25", //enumType
			"FirewallServer=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"FirewallPort",//findReptlacement
			
			"FirewallServer", //name
			"Firewall Server", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The name or IP address of a proxy-based firewall.", //description
			"false", //required
			"Firewall", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"25", //enumType
			"FirewallType=TUNNEL,SOCKS4,SOCKS5", //setTriggers
			"", //enumData
			"", //aliasData
			"FirewallServer",//findReptlacement
			
			"FirewallType", //name
			"Firewall Type", //shortdescription
			"string", //type
			"NONE", //default
			"NONE,TUNNEL,SOCKS4,SOCKS5", //values
			"The protocol used by a proxy-based firewall.", //description
			"false", //required
			"Firewall", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"25", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"FirewallType",//findReptlacement
			
			"FirewallUser", //name
			"Firewall User", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The user name to use to authenticate with a proxy-based firewall.", //description
			"false", //required
			"Firewall", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"4", //orderHint
			"25", //enumType
			"FirewallServer=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"FirewallUser",//findReptlacement
			
			"FlattenArrays", //name
			"Flatten Arrays", //shortdescription
			"string", //type
			"", //default
			"", //values
			"By default, nested arrays are returned as strings of JSON. The FlattenArrays property can be used to flatten the elements of nested arrays into columns of their own. Set FlattenArrays to the number of elements you want to return from nested arrays.", //description
			"false", //required
			"Schema", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"35", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"FlattenArrays",//findReptlacement
			
			"FlattenObjects", //name
			"Flatten Objects", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"Set FlattenObjects to true to flatten object properties into columns of their own. Otherwise, objects nested in arrays are returned as strings of XML/JSON.", //description
			"false", //required
			"Schema", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"6", //orderHint
			"35", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"FlattenObjects",//findReptlacement
			
			"Format", //name
			"Format", //shortdescription
			"string", //type
			"JSON", //default
			"XML,JSON", //values
			"The Format property specifies whether the data from the REST data source is in XML or JSON format.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Format",//findReptlacement
			
			"GenerateSchemaFiles", //name
			"Generate Schema Files", //shortdescription
			"string", //type
			"Never", //default
			"Never,OnUse,OnStart,OnCreate", //values
			"Indicates the user preference as to when schemas should be generated and saved.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"GenerateSchemaFiles",//findReptlacement
			
			"IncludeDropboxTeamResources", //name
			"Include Dropbox Team Resources", //shortdescription
			"bool", //type
			"False", //default
			"", //values
			"Indicates if you want to include Dropbox team files and folders.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"IncludeDropboxTeamResources",//findReptlacement
			
			"IncludeFiles", //name
			"Include Files", //shortdescription
			"string", //type
			"TXT,TAB", //default
			"", //values
			"Comma-separated list of file extensions to include into the set of the files modeled as tables.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"IncludeFiles",//findReptlacement
			
			"InitiateOAuth", //name
			"Initiate OAuth", //shortdescription
			"string", //type
			"OFF", //default
			"OFF,GETANDREFRESH,REFRESH", //values
			"Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"InitiateOAuth",//findReptlacement
			
			"JSONFormat", //name
			"JSON Format", //shortdescription
			"string", //type
			"JSON", //default
			"JSON,JSONRows,LDJSON", //values
			"Specifies the format of the JSON document. Only has an effect when Format is set to JSON.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"JSONFormat",//findReptlacement
			
			"KerberosKDC", //name
			"Kerberos KDC", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Kerberos Key Distribution Center (KDC) service used to authenticate the user.", //description
			"false", //required
			"Kerberos", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"15", //enumType
			"AuthScheme=Kerberos", //setTriggers
			"", //enumData
			"", //aliasData
			"KerberosKDC",//findReptlacement
			
			"KerberosKeytabFile", //name
			"Kerberos Keytab File", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Keytab file containing your pairs of Kerberos principals and encrypted keys.", //description
			"false", //required
			"Kerberos", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"20", //orderHint
			"15", //enumType
			"AuthScheme=Kerberos", //setTriggers
			"", //enumData
			"", //aliasData
			"KerberosKeytabFile",//findReptlacement
			
			"KerberosRealm", //name
			"Kerberos Realm", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Kerberos Realm used to authenticate the user with.", //description
			"false", //required
			"Kerberos", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"10", //orderHint
			"15", //enumType
			"AuthScheme=Kerberos", //setTriggers
			"", //enumData
			"", //aliasData
			"KerberosRealm",//findReptlacement
			
			"KerberosServiceKDC", //name
			"Kerberos Service KDC", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Kerberos KDC of the service.", //description
			"false", //required
			"Kerberos", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"30", //orderHint
			"15", //enumType
			"AuthScheme=Kerberos", //setTriggers
			"", //enumData
			"", //aliasData
			"KerberosServiceKDC",//findReptlacement
			
			"KerberosServiceRealm", //name
			"Kerberos Service Realm", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Kerberos realm of the service.", //description
			"false", //required
			"Kerberos", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"25", //orderHint
			"15", //enumType
			"AuthScheme=Kerberos", //setTriggers
			"", //enumData
			"", //aliasData
			"KerberosServiceRealm",//findReptlacement
			
			"KerberosSPN", //name
			"Kerberos SPN", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The service principal name (SPN) for the Kerberos Domain Controller.", //description
			"false", //required
			"Kerberos", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"15", //orderHint
			"15", //enumType
			"AuthScheme=Kerberos", //setTriggers
			"", //enumData
			"", //aliasData
			"KerberosSPN",//findReptlacement
			
			"KerberosTicketCache", //name
			"Kerberos Ticket Cache", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The full file path to an MIT Kerberos credential cache file.", //description
			"false", //required
			"Kerberos", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"35", //orderHint
			"15", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"KerberosTicketCache",//findReptlacement
			
			"Location", //name
			"Location", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A path to the directory that contains the schema files defining tables, views, and stored procedures.", //description
			"false", //required
			"Schema", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"35", //enumType
			"", //setTriggers
			"", //enumData
			"DEFAULT FOLDERSELECTOR", //aliasData
			"Location",//findReptlacement
			
			"LogModules", //name
			"Log Modules", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Core modules to be included in the log file.", //description
			"false", //required
			"Logging", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"6", //orderHint
			"30", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"LogModules",//findReptlacement
			
			"MaxLogFileCount", //name
			"Max Log File Count", //shortdescription
			"int", //type
			"-1", //default
			"", //values
			"A string specifying the maximum file count of log files.", //description
			"false", //required
			"Logging", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"11", //orderHint
			"30", //enumType
			"Logfile=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"MaxLogFileCount",//findReptlacement
			
			"MaxLogFileSize", //name
			"Max Log File Size", //shortdescription
			"string", //type
			"100MB", //default
			"", //values
			"A string specifying the maximum size in bytes for a log file (for example, 10 MB).", //description
			"false", //required
			"Logging", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"10", //orderHint
			"30", //enumType
			"Logfile=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"MaxLogFileSize",//findReptlacement
			
			"MaxRows", //name
			"Max Rows", //shortdescription
			"int", //type
			"-1", //default
			"", //values
			"Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"MaxRows",//findReptlacement
			
			"MetadataDiscoveryURI", //name
			"Metadata Discovery URI", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Used when aggregating multiple files into one table, this property specifies a specific file to read to determined the aggregated table schema.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"MetadataDiscoveryURI",//findReptlacement
			
			"MFASerialNumber", //name
			"MFA Serial Number", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The serial number of the MFA device if one is being used.", //description
			"true", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"50", //orderHint
			"3", //enumType
			"AuthScheme=AwsMFA", //setTriggers
			"", //enumData
			"", //aliasData
			"MFASerialNumber",//findReptlacement
			
			"MFAToken", //name
			"MFA Token", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The temporary token available from your MFA device.", //description
			"true", //required
			"AWS Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"51", //orderHint
			"3", //enumType
			"AuthScheme=AwsMFA", //setTriggers
			"", //enumData
			"", //aliasData
			"MFAToken",//findReptlacement
			
			"OAuthAccessTokenURL", //name
			"OAuth Access Token URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The URL to retrieve the OAuth access token from.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"26", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthAccessTokenURL",//findReptlacement
			
			"OAuthAuthorizationURL", //name
			"OAuth Authorization URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The authorization URL for the OAuth service.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"25", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthAuthorizationURL",//findReptlacement
			
			"OAuthGrantType", //name
			"OAuth Grant Type", //shortdescription
			"string", //type
			"CODE", //default
			"CODE,CLIENT,PASSWORD", //values
			"The grant type for the OAuth flow.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"20", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthGrantType",//findReptlacement
			
			"OAuthIncludeCallbackURL", //name
			"OAuth Include Callback URL", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"Whether to include the callback URL in an access token request.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"24", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthIncludeCallbackURL",//findReptlacement
			
			"OAuthJWTCert", //name
			"OAuth JWT Cert", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The JWT Certificate store.", //description
			"false", //required
			"JWT OAuth", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"1", //orderHint
			"11", //enumType
			"AuthScheme=OAuthJWT", //setTriggers
			"", //enumData
			"MULTILINE", //aliasData
			"OAuthJWTCert",//findReptlacement
			
			"OAuthJWTCertPassword", //name
			"OAuth JWT Cert Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The password for the OAuth JWT certificate.", //description
			"false", //required
			"JWT OAuth", //category
			"true", //hierarchical
			"PASSWORD", //aspTypeFlags
			"3", //orderHint
			"11", //enumType
			"AuthScheme=OAuthJWT", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthJWTCertPassword",//findReptlacement
			
			"OAuthJWTCertSubject", //name
			"OAuth JWT Cert Subject", //shortdescription
			"string", //type
			"*", //default
			"", //values
			"The subject of the OAuth JWT certificate.", //description
			"false", //required
			"JWT OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"4", //orderHint
			"11", //enumType
			"AuthScheme=OAuthJWT", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthJWTCertSubject",//findReptlacement
			
			"OAuthJWTCertType", //name
			"OAuth JWT Cert Type", //shortdescription
			"string", //type
			"USER", //default
			"USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,GOOGLEJSON,GOOGLEJSONBLOB", //values
			"The type of key store containing the JWT Certificate.", //description
			"false", //required
			"JWT OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"11", //enumType
			"AuthScheme=OAuthJWT", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthJWTCertType",//findReptlacement
			
			"OAuthJWTIssuer", //name
			"OAuth JWT Issuer", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The issuer of the Java Web Token.", //description
			"false", //required
			"JWT OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"11", //enumType
			"AuthScheme=OAuthJWT", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthJWTIssuer",//findReptlacement
			
			"OAuthJWTSubject", //name
			"OAuth JWT Subject", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The user subject for which the application is requesting delegated access.", //description
			"false", //required
			"JWT OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"6", //orderHint
			"11", //enumType
			"AuthScheme=OAuthJWT", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthJWTSubject",//findReptlacement
			
			"OAuthParams", //name
			"OAuth Params", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"35", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthParams",//findReptlacement
			
			"OAuthPasswordGrantMode", //name
			"OAuth Password Grant Mode", //shortdescription
			"string", //type
			"Post", //default
			"Post,Basic", //values
			"How to pass Client ID and Secret with OAuthGrantType is set to Password.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"21", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthPasswordGrantMode",//findReptlacement
			
			"OAuthRefreshTokenURL", //name
			"OAuth Refresh Token URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The URL to refresh the OAuth token from.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"27", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthRefreshTokenURL",//findReptlacement
			
			"OAuthRequestTokenURL", //name
			"OAuth Request Token URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The URL the service provides to retrieve request tokens from. This is required in OAuth 1.0.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"28", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthRequestTokenURL",//findReptlacement
			
			"OAuthVersion", //name
			"OAuth Version", //shortdescription
			"string", //type
			"Disabled", //default
			"Disabled,1.0,2.0", //values
			"The version of OAuth being used.", //description
			"false", //required
			"OAuth", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"CATORDINAL=2 ORDINAL=2", //aliasData
			"OAuthVersion",//findReptlacement
			
			"OracleNamespace", //name
			"Oracle Namespace", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Oracle Cloud Object Storage namespace to use.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"20", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OracleNamespace",//findReptlacement			
			
			"Other", //name
			"Other", //shortdescription
			"string", //type
			"", //default
			"", //values
			"These hidden properties are used only in specific use cases.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Other",//findReptlacement

			"Pagesize", //name
			"Pagesize", //shortdescription
			"int", //type
			"1000", //default
			"", //values
			"The maximum number of results to return per page from REST.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Pagesize",//findReptlacement
			
			"Password", //name
			"Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The password used to authenticate the user.", //description
			"true", //required
			"Authentication", //category
			"true", //hierarchical
			"PASSWORD", //aspTypeFlags
			"6", //orderHint
			"1", //enumType
			"AuthScheme=Password,Basic,NTLM,Digest,Negotiate,SharePointOnline,AzureHDInsight", //setTriggers
			"", //enumData
			"", //aliasData
			"Password",//findReptlacement
			
			"ProjectId", //name
			"Project Id", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The id of the project where your Google Cloud Storage instance resides.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"15", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ProjectId",//findReptlacement
			
			"ProxyAuthScheme", //name
			"Proxy Auth Scheme", //shortdescription
			"string", //type
			"BASIC", //default
			"BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY", //values
			"The authentication type to use to authenticate to the ProxyServer proxy.", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"4", //orderHint
			"26", //enumType
			"ProxyAutoDetect=false", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxyAuthScheme",//findReptlacement
			
			"ProxyAutoDetect", //name
			"Proxy Auto Detect", //shortdescription
			"bool", //type
			"True", //default
			"", //values
			"This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"26", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxyAutoDetect",//findReptlacement
			
			"ProxyExceptions", //name
			"Proxy Exceptions", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"10", //orderHint
			"26", //enumType
			"ProxyServer=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxyExceptions",//findReptlacement
			
			"ProxyPassword", //name
			"Proxy Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A password to be used to authenticate to the ProxyServer proxy.", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"PASSWORD", //aspTypeFlags
			"6", //orderHint
			"26", //enumType
			"ProxyAuthScheme=BASIC,DIGEST,NEGOTIATE,NTLM,PROPRIETARY", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxyPassword",//findReptlacement
			
			"ProxyPort", //name
			"Proxy Port", //shortdescription
			"int", //type
			"80", //default
			"", //values
			"The TCP port the ProxyServer proxy is running on.", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"3", //orderHint
			"26", //enumType
			"ProxyServer=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxyPort",//findReptlacement
			
			"ProxyServer", //name
			"Proxy Server", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The hostname or IP address of a proxy to route HTTP traffic through.", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"26", //enumType
			"ProxyAutoDetect=false", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxyServer",//findReptlacement
			
			"ProxySSLType", //name
			"Proxy SSL Type", //shortdescription
			"string", //type
			"AUTO", //default
			"AUTO,ALWAYS,NEVER,TUNNEL", //values
			"The SSL type to use when connecting to the ProxyServer proxy.", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"7", //orderHint
			"26", //enumType
			"ProxyServer=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxySSLType",//findReptlacement
			
			"ProxyUser", //name
			"Proxy User", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A user name to be used to authenticate to the ProxyServer proxy.", //description
			"false", //required
			"Proxy", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"26", //enumType
			"ProxyAuthScheme=BASIC,DIGEST,NEGOTIATE,NTLM,PROPRIETARY", //setTriggers
			"", //enumData
			"", //aliasData
			"ProxyUser",//findReptlacement
			
			"PseudoColumns", //name
			"Pseudo Columns", //shortdescription
			"string", //type
			"", //default
			"", //values
			"This property indicates whether or not to include pseudo columns as columns to the table.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PseudoColumns",//findReptlacement
			
			"QualifyColumns", //name
			"Qualify Columns", //shortdescription
			"string", //type
			"none", //default
			"none,parent,full", //values
			"Controls whether the provider will use relative column names.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"QualifyColumns",//findReptlacement
			
			"Readonly", //name
			"Readonly", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"You can use this property to enforce read-only access to REST from the provider.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Readonly",//findReptlacement
			
			"RowScanDepth", //name
			"Row Scan Depth", //shortdescription
			"string", //type
			"100", //default
			"", //values
			"The number of rows to scan when dynamically determining columns for the table.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"RowScanDepth",//findReptlacement
			
			"SecretKey", //name
			"Secret Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Your  account secret key. This value is accessible from your security credentials page.", //description
			"false", //required
			"Authentication", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"3", //orderHint
			"1", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SecretKey",//findReptlacement
			
			"SharePointEdition", //name
			"Share Point Edition", //shortdescription
			"string", //type
			"SharePointOnline", //default
			"SharePointOnline,SharePointOnPremise", //values
			"The edition of SharePoint being used. Set either SharePointOnline or SharePointOnPremise.", //description
			"true", //required
			"Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"7", //orderHint
			"1", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SharePointEdition",//findReptlacement
			
			"SimpleUploadLimit", //name
			"Simple Upload Limit", //shortdescription
			"string", //type
			"", //default
			"", //values
			"This setting specifies the threshold, in bytes, above which the provider will choose to perform a multipart upload rather than uploading everything in one request.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"30", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SimpleUploadLimit",//findReptlacement
			
			"SSHAuthMode", //name
			"SSH Auth Mode", //shortdescription
			"string", //type
			"Password", //default
			"None,Password,Public_Key", //values
			"The authentication method to be used to log on to an SFTP server.", //description
			"false", //required
			"SSH", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"21", //enumType
			"AuthScheme=SFTP", //setTriggers
			"", //enumData
			"", //aliasData
			"SSHAuthMode",//findReptlacement
			
			"SSHClientCert", //name
			"SSH Client Cert", //shortdescription
			"string", //type
			"", //default
			"", //values
			"A certificate to be used for authenticating the user.", //description
			"false", //required
			"SSH", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"21", //enumType
			"SSHAuthMode=Public_Key", //setTriggers
			"", //enumData
			"", //aliasData
			"SSHClientCert",//findReptlacement
			
			"SSHClientCertPassword", //name
			"SSH Client Cert Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The password of the SSHClientCert certificate if it has one.", //description
			"false", //required
			"SSH", //category
			"true", //hierarchical
			"PASSWORD", //aspTypeFlags
			"3", //orderHint
			"21", //enumType
			"SSHAuthMode=Public_Key", //setTriggers
			"", //enumData
			"", //aliasData
			"SSHClientCertPassword",//findReptlacement
			
			"SSHClientCertType", //name
			"SSH Client Cert Type", //shortdescription
			"string", //type
			"PUBLIC_KEY_FILE", //default
			"USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_BLOB,P7BFILE,P7BBLOB,SSHPUBLIC_KEY_FILE,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB", //values
			"The type of SSHClientCert certificate.", //description
			"false", //required
			"SSH", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"21", //enumType
			"SSHAuthMode=Public_Key", //setTriggers
			"", //enumData
			"", //aliasData
			"SSHClientCertType",//findReptlacement
			
			"SSLClientCert", //name
			"SSL Client Cert", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).", //description
			"false", //required
			"SSL", //category
			"true", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"1", //orderHint
			"20", //enumType
			"", //setTriggers
			"", //enumData
			"MULTILINE", //aliasData
			"SSLClientCert",//findReptlacement
			
			"SSLClientCertPassword", //name
			"SSL Client Cert Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The password for the TLS/SSL client certificate.", //description
			"false", //required
			"SSL", //category
			"true", //hierarchical
			"PASSWORD", //aspTypeFlags
			"3", //orderHint
			"20", //enumType
			"SSLClientCert=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"SSLClientCertPassword",//findReptlacement
			
			"SSLClientCertSubject", //name
			"SSL Client Cert Subject", //shortdescription
			"string", //type
			"*", //default
			"", //values
			"The subject of the TLS/SSL client certificate.", //description
			"false", //required
			"SSL", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"4", //orderHint
			"20", //enumType
			"SSLClientCert=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"SSLClientCertSubject",//findReptlacement
			
			"SSLClientCertType", //name
			"SSL Client Cert Type", //shortdescription
			"string", //type
			"USER", //default
			"USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB", //values
			"The type of key store containing the TLS/SSL client certificate.", //description
			"false", //required
			"SSL", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"20", //enumType
			"SSLClientCert=NotEmpty", //setTriggers
			"", //enumData
			"", //aliasData
			"SSLClientCertType",//findReptlacement
			
			"SSLMode", //name
			"SSL Mode", //shortdescription
			"string", //type
			"AUTOMATIC", //default
			"AUTOMATIC,NONE,IMPLICIT,EXPLICIT", //values
			"The authentication mechanism to be used when connecting to the FTP or FTPS server.", //description
			"true", //required
			"SSL", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"20", //enumType
			"AuthScheme=FTP", //setTriggers
			"", //enumData
			"", //aliasData
			"SSLMode",//findReptlacement
			
			"SSLServerCert", //name
			"SSL Server Cert", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The certificate to be accepted from the server when connecting using TLS/SSL.", //description
			"false", //required
			"SSL", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"11", //orderHint
			"20", //enumType
			"", //setTriggers
			"", //enumData
			"MULTILINE", //aliasData
			"SSLServerCert",//findReptlacement
			
			"SSOLoginURL", //name
			"SSO Login URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The identity provider's login URL.", //description
			"false", //required
			"SSO", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"8", //orderHint
			"5", //enumType
			"AuthScheme=ADFS,OKTA,PingFederate,Crowd", //setTriggers
			"", //enumData
			"", //aliasData
			"SSOLoginURL",//findReptlacement
			
			"SSOProperties", //name
			"SSO Properties", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Additional properties required to connect to the identity provider in a semicolon-separated list.", //description
			"false", //required
			"SSO", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"10", //orderHint
			"5", //enumType
			"AuthScheme=ADFS,OKTA,OneLogin,PingFederate,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"SSOProperties",//findReptlacement
			
			"StorageBaseURL", //name
			"Storage Base URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The URL of a cloud storage service provider.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"25", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"StorageBaseURL",//findReptlacement
			
			"SupportEnhancedSQL", //name
			"Support Enhanced SQL", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SupportEnhancedSQL",//findReptlacement
			
			"Tables", //name
			"Tables", //shortdescription
			"string", //type
			"", //default
			"", //values
			"This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.", //description
			"false", //required
			"Schema", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"3", //orderHint
			"35", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Tables",//findReptlacement
			
			"Timeout", //name
			"Timeout", //shortdescription
			"int", //type
			"60", //default
			"", //values
			"The value in seconds until the timeout error is thrown, canceling the operation.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"ASTERIABASIC", //aliasData
			"Timeout",//findReptlacement
			
			"TypeDetectionScheme", //name
			"Type Detection Scheme", //shortdescription
			"string", //type
			"RowScan", //default
			"None,RowScan", //values
			"Determines how to determine the data types of columns.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"TypeDetectionScheme",//findReptlacement
			
			"URI", //name
			"URI", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The Uniform Resource Identifier (URI) for the XML/JSON resource location.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"KERBEROSSPN FILESELECTOR", //aliasData
			"URI",//findReptlacement
			
			"URISeparator", //name
			"URI Separator", //shortdescription
			"string", //type
			",", //default
			"", //values
			"A delimiter used to separate different values in the URI property.", //description
			"false", //required
			"", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"URISeparator",//findReptlacement
			
			"User", //name
			"User", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The REST user account used to authenticate.", //description
			"true", //required
			"Authentication", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"1", //enumType
			"AuthScheme=Password,Basic,NTLM,Digest,Negotiate,SharePointOnline,AzureHDInsight", //setTriggers
			"", //enumData
			"", //aliasData
			"User",//findReptlacement
			
			"UseVirtualHosting", //name
			"Use Virtual Hosting", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"If true (default), buckets will be referenced in the request using the hosted-style request: http://yourbucket.s3.amazonaws.com/yourobject. If set to false, the bean will use the path-style request: http://s3.amazonaws.com/yourbucket/yourobject. Note that this property will be set to false, in case of an S3 based custom service when the CustomURL is specified.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"35", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"UseVirtualHosting",//findReptlacement
			
			"Verbosity", //name
			"Verbosity", //shortdescription
			"string", //type
			"1", //default
			"", //values
			"The verbosity level that determines the amount of detail included in the log file.", //description
			"false", //required
			"Logging", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"30", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Verbosity",//findReptlacement
			
			"Views", //name
			"Views", //shortdescription
			"string", //type
			"", //default
			"", //values
			"Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.", //description
			"false", //required
			"Schema", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"4", //orderHint
			"35", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Views",//findReptlacement
			
			"XMLFormat", //name
			"XML Format", //shortdescription
			"string", //type
			"XML", //default
			"XML,XMLTABLE", //values
			"Specifies the format of the XML document.", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"6", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"XMLFormat",//findReptlacement
			
			"XPath", //name
			"XPath", //shortdescription
			"string", //type
			"", //default
			"", //values
			"The XPath of an element that repeats at the same height within the XML/JSON document (used to split the document into multiple rows).", //description
			"false", //required
			"Connection", //category
			"true", //hierarchical
			"", //aspTypeFlags
			"3", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"XPath",//findReptlacement
			
			"AuthKey", //name
			"Auth Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"32", //orderHint
			"10", //enumType
			"OAuthVersion=1.0", //setTriggers
			"", //enumData
			"OAUTHFIELD", //aliasData
			"AuthKey",//findReptlacement
			
			"AuthToken", //name
			"Auth Token", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"31", //orderHint
			"10", //enumType
			"OAuthVersion=1.0", //setTriggers
			"", //enumData
			"OAUTHFIELD", //aliasData
			"AuthToken",//findReptlacement

			"AutoCache", //name
			"Auto Cache", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AutoCache",//findReptlacement
			
			"CacheConnection", //name
			"Cache Connection", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheConnection",//findReptlacement
			
			"CacheLocation", //name
			"Cache Location", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"10", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"FOLDERSELECTOR", //aliasData
			"CacheLocation",//findReptlacement
			
			"CacheMetadata", //name
			"Cache Metadata", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"20", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheMetadata",//findReptlacement
			
			"CacheProvider", //name
			"Cache Provider", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheProvider",//findReptlacement
			
			"CacheTolerance", //name
			"Cache Tolerance", //shortdescription
			"int", //type
			"600", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"15", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheTolerance",//findReptlacement
			
			"CallbackURL", //name
			"Callback URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"15", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"CallbackURL",//findReptlacement
			
			"Logfile", //name
			"Logfile", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Logging", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"30", //enumType
			"", //setTriggers
			"", //enumData
			"FILESELECTOR", //aliasData
			"Logfile",//findReptlacement
			
			"OAuthAccessToken", //name
			"OAuth Access Token", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"5", //orderHint
			"10", //enumType
			"InitiateOAuth=REFRESH,OFF", //setTriggers
			"true", //enumData
			"OAUTHREQ", //aliasData
			"OAuthAccessToken",//findReptlacement
			
			"OAuthAccessTokenSecret", //name
			"OAuth Access Token Secret", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"6", //orderHint
			"10", //enumType
			"InitiateOAuth=REFRESH,OFF", //setTriggers
			"true", //enumData
			"OAUTHREQ", //aliasData
			"OAuthAccessTokenSecret",//findReptlacement
			
			"OAuthClientId", //name
			"OAuth Client Id", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"3", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"OAUTHFIELD", //aliasData
			"OAuthClientId",//findReptlacement
			
			"OAuthClientSecret", //name
			"OAuth Client Secret", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"4", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"OAUTHFIELD", //aliasData
			"OAuthClientSecret",//findReptlacement
			
			"OAuthExpiresIn", //name
			"OAuth Expires In", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"37", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"true", //enumData
			"", //aliasData
			"OAuthExpiresIn",//findReptlacement
			
			"OAuthRefreshToken", //name
			"OAuth Refresh Token", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"36", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"true", //enumData
			"", //aliasData
			"OAuthRefreshToken",//findReptlacement
			
			"OAuthTokenTimestamp", //name
			"OAuth Token Timestamp", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"40", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"true", //enumData
			"", //aliasData
			"OAuthTokenTimestamp",//findReptlacement
			
			"OAuthVerifier", //name
			"OAuth Verifier", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"30", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthVerifier",//findReptlacement
			
			"Offline", //name
			"Offline", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"16", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Offline",//findReptlacement
			
			"RTK", //name
			"RTK", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"RTK",//findReptlacement

			"Accept", //name
			"Accept", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Accept",//findReptlacement
			
			"AcceptContentType", //name
			"Accept Content Type", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AcceptContentType",//findReptlacement
			
			"AllowLoadLocalInfile", //name
			"Allow Load Local Infile", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AllowLoadLocalInfile",//findReptlacement
			
			"AllowLocalInfile", //name
			"Allow Local Infile", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AllowLocalInfile",//findReptlacement
			
			"AllowNormalizeBitAsBool", //name
			"Allow Normalize Bit As Bool", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AllowNormalizeBitAsBool",//findReptlacement
			
			"AllowReadOnlyColumnsInUpdate", //name
			"Allow Read Only Columns In Update", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"AllowReadOnlyColumnsInUpdate",//findReptlacement
			
			"AzureAccount", //name
			"Azure Account", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"true", //required
			"Azure Authentication", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"4", //enumType
			"URI=azureblob://*,azuredatalakestore://*,adl://*,abfs://*,abfss://*", //setTriggers
			"", //enumData
			"", //aliasData
			"AzureAccount",//findReptlacement
			
			"BooleanAsBit", //name
			"Boolean As Bit", //shortdescription
			"bool", //type
			"True", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"BooleanAsBit",//findReptlacement
			
			"BooleanColumnSize", //name
			"Boolean Column Size", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"BooleanColumnSize",//findReptlacement

			"CacheCommandTimeout", //name
			"Cache Command Timeout", //shortdescription
			"string", //type
			"300", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"50", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheCommandTimeout",//findReptlacement

			"CacheOptions", //name
			"Cache Options", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"53", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheOptions",//findReptlacement
			
			"CacheSchema", //name
			"Cache Schema", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"25", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheSchema",//findReptlacement
			
			"CacheStatusConnection", //name
			"Cache Status Connection", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"54", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheStatusConnection",//findReptlacement
			
			"CacheStatusProvider", //name
			"Cache Status Provider", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"55", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheStatusProvider",//findReptlacement
			
			"CacheTransactionSize", //name
			"Cache Transaction Size", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"56", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CacheTransactionSize",//findReptlacement

			"CheckPromptMode", //name
			"Check Prompt Mode", //shortdescription
			"bool", //type
			"True", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"CheckPromptMode",//findReptlacement

			"Class", //name
			"Class", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Class",//findReptlacement

			"ColumnPrefixDelimiter", //name
			"Column Prefix Delimiter", //shortdescription
			"string", //type
			":", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ColumnPrefixDelimiter",//findReptlacement

			"ConnectTimeout", //name
			"Connect Timeout", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ConnectTimeout",//findReptlacement

			"ContentBidiFormatStr", //name
			"Content Bidi Format Str", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ContentBidiFormatStr",//findReptlacement
			
			"ConvertDatetimeToGMT", //name
			"Convert Datetime To GMT", //shortdescription
			"bool", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ConvertDatetimeToGMT",//findReptlacement

			"DateStringFormat", //name
			"Date String Format", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DateStringFormat",//findReptlacement
			
			"DateTimeStringFormat", //name
			"Date Time String Format", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DateTimeStringFormat",//findReptlacement

			"DbTable", //name
			"Db Table", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Spark", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"1", //orderHint
			"51", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DbTable",//findReptlacement

			"DefaultColumnSize", //name
			"Default Column Size", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DefaultColumnSize",//findReptlacement

			"DefaultDecimalPrecision", //name
			"Default Decimal Precision", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DefaultDecimalPrecision",//findReptlacement
			
			"DefaultDecimalScale", //name
			"Default Decimal Scale", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DefaultDecimalScale",//findReptlacement
			
			"DefaultTimestampScale", //name
			"Default Timestamp Scale", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DefaultTimestampScale",//findReptlacement

			"DisableTelemetry", //name
			"Disable Telemetry", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"DisableTelemetry",//findReptlacement

			"Driver", //name
			"Driver", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Driver",//findReptlacement
			
			"EmptyDateValue", //name
			"Empty Date Value", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EmptyDateValue",//findReptlacement

			"EnabledScriptTypes", //name
			"Enabled Script Types", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EnabledScriptTypes",//findReptlacement
			
			"EnableLooseCriteriaEvaluation", //name
			"Enable Loose Criteria Evaluation", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EnableLooseCriteriaEvaluation",//findReptlacement

			"EnableMultipeSyncs", //name
			"Enable Multipe Syncs", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EnableMultipeSyncs",//findReptlacement
			
			"EnablePaging", //name
			"Enable Paging", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EnablePaging",//findReptlacement
			
			"EnablePowerBICriteriaModifier", //name
			"Enable Power BI Criteria Modifier", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EnablePowerBICriteriaModifier",//findReptlacement
			
			"EncAlgo", //name
			"Enc Algo", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EncAlgo",//findReptlacement
			
			"EncIV", //name
			"Enc IV", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EncIV",//findReptlacement
			
			"EncKey", //name
			"Enc Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EncKey",//findReptlacement
			
			"EncKeyLen", //name
			"Enc Key Len", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EncKeyLen",//findReptlacement
			
			"EncodePostData", //name
			"Encode Post Data", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"EncodePostData",//findReptlacement
			
			"ErrorMsgXPath", //name
			"Error Msg XPath", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ErrorMsgXPath",//findReptlacement

			"ExcludeEmbeddedSchemas", //name
			"Exclude Embedded Schemas", //shortdescription
			"string", //type
			"False", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ExcludeEmbeddedSchemas",//findReptlacement
			
			"ExecuteStoredProcForSchema", //name
			"Execute Stored Proc For Schema", //shortdescription
			"string", //type
			"True", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ExecuteStoredProcForSchema",//findReptlacement
			
			"FetchSize", //name
			"Fetch Size", //shortdescription
			"int", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Spark", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"3", //orderHint
			"51", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"FetchSize",//findReptlacement
			
			"FollowRedirects", //name
			"Follow Redirects", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"FollowRedirects",//findReptlacement

			"GenerateSchemaOptions", //name
			"Generate Schema Options", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"GenerateSchemaOptions",//findReptlacement
			
			"HideConnectionStringInLog", //name
			"Hide Connection String In Log", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"HideConnectionStringInLog",//findReptlacement

			"HideProperties", //name
			"Hide Properties", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"HideProperties",//findReptlacement
			
			"IgnoreContentType", //name
			"Ignore Content Type", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"IgnoreContentType",//findReptlacement
			
			"IgnoreTypeErrors", //name
			"Ignore Type Errors", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"IgnoreTypeErrors",//findReptlacement
			
			"IncludeResourceColumns", //name
			"Include Resource Columns", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"IncludeResourceColumns",//findReptlacement
			
			"IncludeSubdirectories", //name
			"Include Subdirectories", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"IncludeSubdirectories",//findReptlacement
			
			"IncludeSynonyms", //name
			"Include Synonyms", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"IncludeSynonyms",//findReptlacement
			
			"InvariantDecimalString", //name
			"Invariant Decimal String", //shortdescription
			"bool", //type
			"False", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"InvariantDecimalString",//findReptlacement
			
			"Jar", //name
			"Jar", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Jar",//findReptlacement
			
			"JdbcDriverClassName", //name
			"Jdbc Driver Class Name", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"JdbcDriverClassName",//findReptlacement
			
			"JdbcURL", //name
			"Jdbc URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"JdbcURL",//findReptlacement
			
			"KeyColumnName", //name
			"Key Column Name", //shortdescription
			"string", //type
			"_id", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"KeyColumnName",//findReptlacement

			"LogPrefix", //name
			"Log Prefix", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Logging", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"20", //orderHint
			"30", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"LogPrefix",//findReptlacement
			
			"MaxKeyColumnSize", //name
			"Max Key Column Size", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"MaxKeyColumnSize",//findReptlacement
			
			"MaxPrecision", //name
			"Max Precision", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"MaxPrecision",//findReptlacement
			
			"MaxThreads", //name
			"Max Threads", //shortdescription
			"string", //type
			"5", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"MaxThreads",//findReptlacement
			
			"MetadataBidiFormatStr", //name
			"Metadata Bidi Format Str", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"MetadataBidiFormatStr",//findReptlacement
			
			"MinimumDateTime", //name
			"Minimum Date Time", //shortdescription
			"bool", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"MinimumDateTime",//findReptlacement

			"OAuthEncryptKey", //name
			"OAuth Encrypt Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"60", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"OAuthEncryptKey",//findReptlacement

			"OdaDriverClass", //name
			"Oda Driver Class", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OdaDriverClass",//findReptlacement
			
			"OdaJndiName", //name
			"Oda Jndi Name", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OdaJndiName",//findReptlacement
			
			"OdaPassword", //name
			"Oda Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"PASSWORD", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OdaPassword",//findReptlacement
			
			"OdaPropertyConfigId", //name
			"Oda Property Config Id", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OdaPropertyConfigId",//findReptlacement
			
			"OdaURL", //name
			"Oda URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OdaURL",//findReptlacement
			
			"OdaUser", //name
			"Oda User", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OdaUser",//findReptlacement
			
			"OEMKey", //name
			"OEM Key", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"OEMKey",//findReptlacement
			
			"PathDelimiter", //name
			"Path Delimiter", //shortdescription
			"string", //type
			".", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PathDelimiter",//findReptlacement
			
			"PLI", //name
			"PLI", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"SENSITIVE", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PLI",//findReptlacement
			
			"PreferredDateFormats", //name
			"Preferred Date Formats", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PreferredDateFormats",//findReptlacement

			"PrefixColumns", //name
			"Prefix Columns", //shortdescription
			"string", //type
			"None", //default
			"None,ParentTables", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PrefixColumns",//findReptlacement

			"PreloadDataLocation", //name
			"Preload Data Location", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"FILESELECTOR", //aliasData
			"PreloadDataLocation",//findReptlacement
			
			"Profile", //name
			"Profile", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Profile",//findReptlacement

			"ProfileSettings", //name
			"Profile Settings", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"REQUIRED", //aliasData
			"ProfileSettings",//findReptlacement
			
			"Prompt", //name
			"Prompt", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Prompt",//findReptlacement
			
			"ProviderPermissions", //name
			"Provider Permissions", //shortdescription
			"string", //type
			"All", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ProviderPermissions",//findReptlacement

			"PushKeyColumn", //name
			"Push Key Column", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PushKeyColumn",//findReptlacement
			
			"PushRowsForNullRepeat", //name
			"Push Rows For Null Repeat", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PushRowsForNullRepeat",//findReptlacement

			"PWD", //name
			"PWD", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"PASSWORD", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"PWD",//findReptlacement

			"Query", //name
			"Query", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Spark", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"2", //orderHint
			"51", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Query",//findReptlacement

			"QueryCache", //name
			"Query Cache", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"57", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"QueryCache",//findReptlacement

			"Region", //name
			"Region", //shortdescription
			"string", //type
			"NORTHERNVIRGINIA", //default
			"NORTHERNVIRGINIA,OHIO,NORTHERNCALIFORNIA,OREGON,CENTRAL,IRELAND,FRANKFURT,LONDON,PARIS,SINGAPORE,SYDNEY,SEOUL,TOKYO,OSAKA-LOCAL,MUMBAI,SAOPAULO,BEIJING,NINGXIA,GOVCLOUD", //values
			"", //description
			"true", //required
			"AWS Authentication", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"3", //orderHint
			"3", //enumType
			"URI=s3://*", //setTriggers
			"", //enumData
			"", //aliasData
			"Region",//findReptlacement
			
			"RemarksReporting", //name
			"Remarks Reporting", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"RemarksReporting",//findReptlacement
			
			"ReplaceInvalidDatesWithNull", //name
			"Replace Invalid Dates With Null", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReplaceInvalidDatesWithNull",//findReptlacement
			
			"ReplaceInvalidTypesWithNull", //name
			"Replace Invalid Types With Null", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReplaceInvalidTypesWithNull",//findReptlacement
			
			"ReplicateIgnoreDeletedErrors", //name
			"Replicate Ignore Deleted Errors", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"58", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReplicateIgnoreDeletedErrors",//findReptlacement
			
			"ReplicateInterval", //name
			"Replicate Interval", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"59", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReplicateInterval",//findReptlacement
			
			"ReplicateStartDate", //name
			"Replicate Start Date", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Caching", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"60", //orderHint
			"40", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReplicateStartDate",//findReptlacement
			
			"ReportMetadataExceptions", //name
			"Report Metadata Exceptions", //shortdescription
			"bool", //type
			"False", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReportMetadataExceptions",//findReptlacement
			
			"ResultCodeXPath", //name
			"Result Code XPath", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ResultCodeXPath",//findReptlacement

			"ResultSuccessCode", //name
			"Result Success Code", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ResultSuccessCode",//findReptlacement
			
			"ReturnCatalog", //name
			"Return Catalog", //shortdescription
			"bool", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReturnCatalog",//findReptlacement
			
			"ReturnSchema", //name
			"Return Schema", //shortdescription
			"bool", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReturnSchema",//findReptlacement
			
			"ReturnViewsAsTables", //name
			"Return Views As Tables", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ReturnViewsAsTables",//findReptlacement

			"RoleARN", //name
			"Role ARN", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"true", //required
			"AWS Authentication", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"5", //orderHint
			"3", //enumType
			"URI=s3://*", //setTriggers
			"", //enumData
			"", //aliasData
			"RoleARN",//findReptlacement

			"SchemaCacheDuration", //name
			"Schema Cache Duration", //shortdescription
			"string", //type
			"3600", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SchemaCacheDuration",//findReptlacement
			
			"Scope", //name
			"Scope", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"OAuth", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"16", //orderHint
			"10", //enumType
			"AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD", //setTriggers
			"", //enumData
			"", //aliasData
			"Scope",//findReptlacement
			
			"SelectMethod", //name
			"Select Method", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SelectMethod",//findReptlacement

			"SetBigStringTryClob", //name
			"Set Big String Try Clob", //shortdescription
			"bool", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SetBigStringTryClob",//findReptlacement

			"SharepointURL", //name
			"Sharepoint URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Connection", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"99", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SharepointURL",//findReptlacement
			
			"SortTableColumns", //name
			"Sort Table Columns", //shortdescription
			"bool", //type
			"true", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SortTableColumns",//findReptlacement
			
			"SortTableColumnsOrdinal", //name
			"Sort Table Columns Ordinal", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SortTableColumnsOrdinal",//findReptlacement

			"SSLCert", //name
			"SSL Cert", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"MULTILINE", //aliasData
			"SSLCert",//findReptlacement

			"SSOPassword", //name
			"SSO Password", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"SSO", //category
			"false", //hierarchical
			"PASSWORD", //aspTypeFlags
			"100", //orderHint
			"5", //enumType
			"AuthScheme=ADFS,OKTA,OneLogin,PingFederate", //setTriggers
			"", //enumData
			"", //aliasData
			"SSOPassword",//findReptlacement
			
			"SSOProvider", //name
			"SSO Provider", //shortdescription
			"string", //type
			"OKTA", //default
			"OKTA,OneLogin,ADFS", //values
			"", //description
			"false", //required
			"SSO", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"101", //orderHint
			"5", //enumType
			"AuthScheme=ADFS,OKTA,OneLogin,PingFederate", //setTriggers
			"", //enumData
			"", //aliasData
			"SSOProvider",//findReptlacement
			
			"SSOUser", //name
			"SSO User", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"SSO", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"99", //orderHint
			"5", //enumType
			"AuthScheme=ADFS,OKTA,OneLogin,PingFederate", //setTriggers
			"", //enumData
			"", //aliasData
			"SSOUser",//findReptlacement
			
			"SupportAccessLinkedMode", //name
			"Support Access Linked Mode", //shortdescription
			"bool", //type
			"True", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SupportAccessLinkedMode",//findReptlacement
			
			"SupportNativeDataType", //name
			"Support Native Data Type", //shortdescription
			"bool", //type
			"False", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SupportNativeDataType",//findReptlacement
			
			"SupportsCatalogsInTableDefinitions", //name
			"Supports Catalogs In Table Definitions", //shortdescription
			"bool", //type
			"False", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SupportsCatalogsInTableDefinitions",//findReptlacement
			
			"SupportsSchemasInTableDefinitions", //name
			"Supports Schemas In Table Definitions", //shortdescription
			"bool", //type
			"False", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"SupportsSchemasInTableDefinitions",//findReptlacement
			
			"TableIdentificationOptions", //name
			"Table Identification Options", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"TableIdentificationOptions",//findReptlacement
			
			"TableName", //name
			"Table Name", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"99", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"TableName",//findReptlacement

			"ThrowsKeyNotFound", //name
			"Throws Key Not Found", //shortdescription
			"bool", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ThrowsKeyNotFound",//findReptlacement
			
			"TimeStringFormat", //name
			"Time String Format", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"TimeStringFormat",//findReptlacement
			
			"TransactionAsBatch", //name
			"Transaction As Batch", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"TransactionAsBatch",//findReptlacement

			"UID", //name
			"UID", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"UID",//findReptlacement

			"URL", //name
			"URL", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"Connection", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"100", //orderHint
			"2", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"URL",//findReptlacement

			"UseCacheInAccessLinkedMode", //name
			"Use Cache In Access Linked Mode", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"UseCacheInAccessLinkedMode",//findReptlacement
			
			"UseEC2Roles", //name
			"Use EC2 Roles", //shortdescription
			"bool", //type
			"False", //default
			"", //values
			"", //description
			"true", //required
			"AWS Authentication", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"4", //orderHint
			"3", //enumType
			"URI=s3://*", //setTriggers
			"", //enumData
			"", //aliasData
			"UseEC2Roles",//findReptlacement
			
			"UseInternalSecurityAPI", //name
			"Use Internal Security API", //shortdescription
			"bool", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"UseInternalSecurityAPI",//findReptlacement
			
			"UserDefinedViews", //name
			"User Defined Views", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"UserDefinedViews",//findReptlacement

			"Username", //name
			"Username", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"Username",//findReptlacement
			
			"UserViewsSchemaName", //name
			"User Views Schema Name", //shortdescription
			"string", //type
			"", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"UserViewsSchemaName",//findReptlacement
			
			"UseSSO", //name
			"Use SSO", //shortdescription
			"bool", //type
			"false", //default
			"", //values
			"", //description
			"false", //required
			"SSO", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"102", //orderHint
			"5", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"UseSSO",//findReptlacement

			"ValidateStoredProcedureParameters", //name
			"Validate Stored Procedure Parameters", //shortdescription
			"string", //type
			"False", //default
			"", //values
			"", //description
			"false", //required
			"", //category
			"false", //hierarchical
			"", //aspTypeFlags
			"", //orderHint
			"", //enumType
			"", //setTriggers
			"", //enumData
			"", //aliasData
			"ValidateStoredProcedureParameters"};//findReptlacement
            
            // The initializer runs on every call, so each caller receives a newly built array;
            // changing its contents does not affect what later calls return, but the full table of
            // several thousand strings is allocated again each time.
            return s;
        }
    }
}

/*
 * Builds the AWS request settings on an RSBItem from connection properties and an optional shared
 * credentials-file profile, then picks one of three paths: EC2 role, SAML single sign-on, or
 * access and secret keys. ApplyCredentials copies the general connection properties first and then
 * calls ResolveCredentials, which reads values through the ExtGetAttrConn and ExtSetAttrConn
 * helpers so that a loaded profile is consulted before the connection. Temporary credentials from
 * GetEC2RoleCred, RefreshOktaCredentials or AssumeRoleCredentials are cached on the connection as
 * _accesskey, _secretkey, _sessiontoken and _expires, and CredentialsExpired reads _expires to
 * decide when to fetch them again. RoleArnsInSaml pulls role and provider ARN pairs out of a
 * decoded SAML response. AmazonErrorMessages holds a single shared English-to-Japanese message
 * table that is used when building exceptions, and AmazonErrorPaths holds XPath and namespace
 * strings for error responses.
 */
namespace SharePointConnector
{
    using System;
    using System.IO;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using System.Threading;
    using System.Data;
    using Microsoft.VisualBasic;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Management;
    using System.Data.SqlTypes;
    using EvdeFen.Sql;
    using System.Security.Cryptography.X509Certificates;
    using RSSBus;
    using System.Data.Common;
    using System.Security.Cryptography.X509Certificates;
    using System.IO;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Data;
    using System.Data.SqlTypes;
    using System.Linq;
    using System.Transactions;



    using System.Threading;





    /// <summary>
    /// Stateless apart from syncLock: every member is static and works on the ConnectionInfo and
    /// RSBItem passed in, so any cached credentials live on the connection, not here.
    /// </summary>
    internal class AwsCredentialResolver {
        /// <summary>
        /// Names copied by ResolveCredentials onto the item under the same name, taking the profile
        /// value first and the connection property second.
        /// </summary>
        private static string[] GlobalProps = new string[] { "MfaSerialNumber", "MfaToken", "TemporaryTokenDuration", "AwsExternalId", "PageSize", "Timeout", "Location", "hidingrequest", "hidingreponse"};
        /// <summary>
        /// Names first looked up as "AWS"-prefixed connection properties, and only when that leaves
        /// the item attribute empty, as the bare name in the profile or on the connection.
        /// </summary>
        private static string[] ConnectionProps = new string[] { "AccessKey", "SecretKey", "Region", "RoleARN", "PrincipalARN", "UseVirtualHosting"};
        /// <summary>
        /// A single lock shared by every connection in the process, so only one EC2 credential
        /// fetch can run at a time.
        /// </summary>
        internal static object syncLock = new object();

        /// <summary>
        /// Runs TableLookup.SetConnectionProperties before ResolveCredentials, so the credential
        /// attributes written in the second step are set after the general ones.
        /// </summary>
        public static void ApplyCredentials(RSSBus.RSBItem c, ConnectionInfo conn) {
            TableLookup.SetConnectionProperties(c, ((EvdeFen.Sql.IDataConnection)(conn)));
            ResolveCredentials(c, conn);
        }
        public static void ResolveCredentials(RSSBus.RSBItem c, ConnectionInfo conn) {
            // An explicit AWSCredentialsFile connection property is used as given; the default
            // location is only computed when it is empty and the auth scheme is
            // AWSCredentialsFile.
            string credentialsFile = conn.GetConnectionProperty("AWSCredentialsFile");
            if((StringUtil.IsNullOrEmpty(credentialsFile) 
                        && StringUtil.AreEqual(conn.GetConnectionProperty("authscheme"), "AWSCredentialsFile"))) {
                // No credentials file was specified. Use the file in the conventional home directory location.
                // 認証情報ファイルが指定されていない場合は、従来のホームディレクトリの場所にあるファイルを使用します。
                credentialsFile = System.IO.Directory.GetParent(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)).FullName;
                if((System.Environment.OSVersion.Version.Major >= 6)) {
                    credentialsFile = System.IO.Directory.GetParent(credentialsFile).ToString();
                }
                if((StringUtil.IsNullOrEmpty(credentialsFile) == false)) {
                    // The separator is chosen by whether the path already contains "/", so a
                    // Unix-style home gets .aws/credentials and a Windows path gets
                    // .aws\credentials, without doubling a trailing separator.
                    if((credentialsFile.IndexOf("/") > -1)) {
                        credentialsFile = (credentialsFile + ((credentialsFile.EndsWith("/") ? "" : "/") + ".aws/credentials"));
                    }
                    else {
                        credentialsFile = (credentialsFile + ((credentialsFile.EndsWith("\\") ? "" : "\\") + ".aws\\credentials"));
                    }
                }
            }
            // Stays null when no credentials file applies, and the helpers below then read only
            // connection properties.
            AwsConfigReader.Profile awsProfile = null;
            if((StringUtil.IsNullOrEmpty(credentialsFile) == false)) {
                // With no AWSCredentialsFileProfile set, the profile named "default" is used.
                string profileName = StringUtil.Coalesce(conn.GetConnectionProperty("AWSCredentialsFileProfile"), "default");
                AwsConfigReader cf = new AwsConfigReader(credentialsFile);
                // A file that loads but lacks the requested profile stops the connection with an
                // exception rather than falling back to connection properties.
                if(cf.GetProfiles().ContainsKey(profileName)) {
                    awsProfile = cf.GetProfiles().Get(profileName);
                }
                else {
                    throw new RSSBus.RSBException("AmazonadoUtilsV2", ("Couldn't find any configurations for profile [" 
                                    + (profileName + "].")));
                }
            }
            // For example, AccessKey is first taken from the AWSAccessKey connection property; if
            // that is empty, the profile's AccessKey and then the connection's AccessKey are
            // tried.
            foreach (string prop in ConnectionProps) {
                ExtSetAttrConn(((EvdeFen.Sql.IDataConnection)(conn)), null, c, ("AWS" + prop), prop);
                if(StringUtil.IsNullOrEmpty(c.GetAttr(prop))) {
                    ExtSetAttrConn(((EvdeFen.Sql.IDataConnection)(conn)), awsProfile, c, prop, prop);
                }
            }
            // This check runs after the loop above, so a non-empty Region property replaces
            // whatever Region the loop stored whenever AWSRegion is NORTHERNVIRGINIA.
            if(((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("AWSRegion")) == false) 
                        && StringUtil.AreEqual(conn.GetConnectionProperty("AWSRegion"), "NORTHERNVIRGINIA") 
                        && (StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("Region")) == false))) {
                // If AWSRegion is NORTHERNVIRGINIA and Region is set, use Region instead.
                c.SetAttr("Region", conn.GetConnectionProperty("Region"));
            }
            // These names have no "AWS"-prefixed form and are copied with profile precedence; a
            // name found in neither source leaves the attribute as it was.
            foreach (string prop in GlobalProps) {
                ExtSetAttrConn(((EvdeFen.Sql.IDataConnection)(conn)), awsProfile, c, prop);
            }
            StringUtil.HideFields(c, new string[0], new string[0], new string[] {
                                "/json/__type"}, new string[] {
                                "ExpiredTokenException"}, "CONTAINS");
            // The scheme is resolved before the branch, but the EC2 test is checked first, so an
            // EC2 setting wins over any SSO scheme.
            AuthSchemeKind otaType = SsoConfiguration.ResolveAuthScheme(conn);
            // This flag drives two decisions below: whether EC2 credentials are fetched even when
            // a session token is cached, and whether the cached _accesskey, _secretkey and
            // _sessiontoken values replace the item's keys at the end.
            bool useOriginalCredentials = StringUtil.ToBoolean(c.GetAttr("UseOriginalCredentials"), false);
            // If connecting within an EC2 Role, set the flag and fetch the credentials.
            // EC2Roleで接続している場合、フラグを設定して認証情報を取得します。
            if((StringUtil.AreEqual(conn.GetConnectionProperty("authscheme"), "AwsEC2Roles") 
                        || AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, "UseEC2Roles", false))) {
                // When a session token is already cached and UseOriginalCredentials is off, no EC2
                // call is made here; the cached values are applied by the block at the end of the
                // method.
                if((useOriginalCredentials 
                            || StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("_sessiontoken")))) {
                    c.SetAttr("Ec2Credentials", "true");
                    AwsCredentialResolver.GetEC2RoleCred(conn, c);
                }
            }
            else if(((((otaType == AuthSchemeKind.Okta) || (otaType == AuthSchemeKind.Adfs)) || (otaType == AuthSchemeKind.Azure)) || (otaType == AuthSchemeKind.Ping)))  {
                // Set required properties for assuming roles.
                // ロールを想定するために必要な設定プロパティ
                // Use temporary security tokens for authentication:
                // 認証に一時的なセキュリティトークンを使用します。
                // http://docs.aws.amazon.com/ses/latest/DeveloperGuide/using-temporary-security-credentials.html
                // http://docs.aws.amazon.com/IAM/latest/UserGuide/id_credentials_temp.html
                if((StringUtil.IsNullOrEmpty(ExtGetAttrConn(conn, awsProfile, ("TemporaryTokenDuration"))) == false)) {
                    // Duration is only set when TemporaryTokenDuration has a value, and that value
                    // is read with profile precedence.
                    c.SetAttr("Duration", ExtGetAttrConn(conn, awsProfile, ("TemporaryTokenDuration")));
                }
                // Set the Role ARN property to scope the role:
                // 役割を定めるため、役割ARNのプロパティを設定します。
                // http://docs.aws.amazon.com/STS/latest/UsingSTS/using-temp-creds-sdk-java.html#scope-perms-assume-role
                c.SetAttr("RoleArn", c.GetAttr("RoleARN"));
                c.SetAttr("TemporaryCredentials", "true");
                // Sets AccessKey, SecretKey and SecurityToken on the item from the connection
                // cache, after refreshing that cache if it has expired.
                RefreshOktaCredentials(conn, c);
            }
            else  {
                // The user property only stands in for AccessKey when no AccessKey was resolved
                // from the profile or connection; with neither present, the connection fails.
                if((StringUtil.IsNullOrEmpty(c.GetAttr("AccessKey")) 
                            && (StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("user")) == false))) {
                    c.SetAttr("AccessKey", conn.GetConnectionProperty("user"));
                }
                else if(StringUtil.IsNullOrEmpty(c.GetAttr("AccessKey"))) {
                    throw AmazonErrorMessages.CreateException("Connection Exception", "An Access Key must be specified.");
                }
                // The password property fills SecretKey in the same way, and an empty result with
                // no password throws.
                if((StringUtil.IsNullOrEmpty(c.GetAttr("SecretKey")) 
                            && (StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("password")) == false))) {
                    c.SetAttr("SecretKey", conn.GetConnectionProperty("password"));
                }
                else if(StringUtil.IsNullOrEmpty(c.GetAttr("SecretKey"))) {
                    throw AmazonErrorMessages.CreateException("Connection Exception", "A Secret Key must be specified.");
                }
                // A SecurityToken value takes priority over AwsSessionToken; either one marks the
                // credentials as temporary.
                if((StringUtil.IsNullOrEmpty(AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("SecurityToken"))) == false)) {
                    c.SetAttr("SecurityToken", AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("SecurityToken")));
                    c.SetAttr("TemporaryCredentials", "true");
                }
                else if((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("AwsSessionToken")) == false)) {
                    // Only the connection property is tested here, but the value is read through
                    // ExtGetAttrConn, so a profile AwsSessionToken entry would be used ahead of
                    // it.
                    c.SetAttr("SecurityToken", AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("AwsSessionToken")));
                    c.SetAttr("TemporaryCredentials", "true");
                }
                else {
                    // If SecurityToken is not set, but Mfa properties are
                    // 「SecurityToken」が設定されていないが、Mfaプロパティがある場合
                    // Set required properties for getting temporary token.
                    // 一時トークンを取得するために必要な設定プロパティ
                    // Use temporary security tokens for authentication:
                    // 認証に一時的なセキュリティトークンを使用します。
                    // http://docs.aws.amazon.com/ses/latest/DeveloperGuide/using-temporary-security-credentials.html
                    // http://docs.aws.amazon.com/IAM/latest/UserGuide/id_credentials_temp.html
                    if((StringUtil.IsNullOrEmpty(AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("MfaSerialNumber"))) == false)) {
                        c.SetAttr("MfaSerial", AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("MfaSerialNumber")));
                    }
                    if((StringUtil.IsNullOrEmpty(AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("MfaToken"))) == false)) {
                        c.SetAttr("MfaToken", AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("MfaToken")));
                    }
                    if((StringUtil.IsNullOrEmpty(AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("TemporaryTokenDuration"))) == false)) {
                        c.SetAttr("Duration", AwsCredentialResolver.ExtGetAttrConn(conn, awsProfile, ("TemporaryTokenDuration")));
                    }
                }
            }

            // A non-empty _role_session_name connection property is copied to the item unchanged.
            if((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("_role_session_name")) == false)) {
                c.SetAttr("_role_session_name", conn.GetConnectionProperty("_role_session_name"));
            }
            // Cached temporary credentials replace the resolved keys unless UseOriginalCredentials
            // is true; each of the three is applied separately, and only when non-empty.
            if((useOriginalCredentials == false)) {
                if((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("_accesskey")) == false)) {
                    c.SetAttr("AccessKey", conn.GetConnectionProperty("_accesskey"));
                }
                if((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("_secretkey")) == false)) {
                    c.SetAttr("SecretKey", conn.GetConnectionProperty("_secretkey"));
                }
                if((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("_sessiontoken")) == false)) {
                    c.SetAttr("SecurityToken", conn.GetConnectionProperty("_sessiontoken"));
                }
            }
        }
        /// <summary>
        /// Returns the profile value whenever the profile has the key, even when the value is an
        /// empty string, and falls back to the connection property only when the profile is null or
        /// lacks the key.
        /// </summary>
        private static string ExtGetAttrConn(ConnectionInfo conn, AwsConfigReader.Profile awsprofile, string propertyname) {
            string hmmCredResult;
            if(((awsprofile != null) 
                        && object.ReferenceEquals(awsprofile.GetValue(propertyname), null) == false)) {
                hmmCredResult = awsprofile.GetValue(propertyname);
            }
            else {
                hmmCredResult = conn.GetConnectionProperty(propertyname);
            }
            return hmmCredResult;
        }
        /// <summary>
        /// The boolean form parses the profile value with the given default; without a profile
        /// entry it asks the connection with the same default.
        /// </summary>
        private static bool ExtGetAttrConn(ConnectionInfo conn, AwsConfigReader.Profile awsprofile, string propertyname, bool defaultvalue) {
            bool hmmCredResult;
            if(((awsprofile != null) 
                        && object.ReferenceEquals(awsprofile.GetValue(propertyname), null) == false)) {
                hmmCredResult = StringUtil.ToBoolean(awsprofile.GetValue(propertyname), defaultvalue);
            }
            else {
                hmmCredResult = conn.GetAttr(propertyname, defaultvalue);
            }
            return hmmCredResult;
        }
        /// <summary>
        /// Shorthand for the five-argument form where the attribute name matches the property name.
        /// </summary>
        private static void ExtSetAttrConn(EvdeFen.Sql.IDataConnection conn, AwsConfigReader.Profile awsProfile, RSSBus.RSBItem c, string propertyname) {
            ExtSetAttrConn(conn, awsProfile, c, propertyname, propertyname);
        }
        /// <summary>
        /// Unlike ExtGetAttrConn, an empty profile value falls through to the connection; when both
        /// sources are empty, nothing is written and any existing attribute survives.
        /// </summary>
        private static void ExtSetAttrConn(EvdeFen.Sql.IDataConnection conn, AwsConfigReader.Profile awsProfile, RSSBus.RSBItem c, string propertyname, string attrname) {
            if(((awsProfile != null) 
                        && (StringUtil.IsNullOrEmpty(awsProfile.GetValue(propertyname)) == false))) {
                c.SetAttr(attrname, awsProfile.GetValue(propertyname));
            }
            else if((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty(propertyname)) == false)) {
                c.SetAttr(attrname, conn.GetConnectionProperty(propertyname));
            }
        }
        /// <summary>
        /// Fetches EC2 role credentials into the connection cache only when they are missing or
        /// expiring, then always copies the cached three values to the item.
        /// </summary>
        private static void GetEC2RoleCred(ConnectionInfo conn, RSSBus.RSBItem c) {
            // Make a threadsafe check to see if we need to retrieve new credentials
            // 新しい認証情報を取得する必要があるかどうかを確認するためにスレッドの安全性を確認してください
            if((CredentialsExpired(conn) == true)) {
                // The second CredentialsExpired check inside the lock lets a thread that waited on
                // the lock reuse credentials another thread has just stored.
                lock (syncLock) {
                    // Check again inside the lock so the credentials are only fetched once
                    if((CredentialsExpired(conn) == true)) {
                        // Save the 'usehttpkeepalive' attribute, disable it while the EC2 credentials are retrieved,
                        // then restore the initial value on the item.
                        var flag = c.GetAttr("usehttpkeepalive");
                        // Keep-alive is forced off during the fetch; it is put back only when it
                        // had a non-empty value before, otherwise the item keeps "false".
                        c.SetAttr("usehttpkeepalive", "false");
                        Ec2RoleCredentials utils = new Ec2RoleCredentials();
                        utils.Load(c);
                        if((StringUtil.IsNullOrEmpty(flag) == false)) {
                            c.SetAttr("usehttpkeepalive", flag);
                        }
                        // Only if everything was retrieved do we push the data on the connection.
                        // すべてが正常に取得された場合のみ、接続にデータを送信します。
                        if((StringUtil.IsNullOrEmpty(utils.GetSessionToken()) == false)) {
                            // All four cache entries are written together, and only after a
                            // non-empty session token proves the fetch succeeded, so a failed
                            // fetch leaves the previous cache untouched.
                            conn.SetConnectionProperty("_accesskey", utils.GetAccessKey());
                            conn.SetConnectionProperty("_secretkey", utils.GetSecretKey());
                            conn.SetConnectionProperty("_sessiontoken", utils.GetSessionToken());
                            conn.SetConnectionProperty("_expires", utils.GetExpiration());
                        }
                        else {
                            // An empty session token after Load is reported as a missing role
                            // instead of leaving empty credentials on the connection.
                            throw AmazonErrorMessages.CreateException("500", AmazonErrorMessages.FormatMessage("Unable to get Amazon EC2 credentials. Please make sure a Role is configured."));
                        }
                    }
                }
            }
            // These copies run whether or not a refresh happened, so the item always carries the
            // connection's current cached credentials.
            c.SetAttr("AccessKey", conn.GetConnectionProperty("_accesskey"));
            c.SetAttr("SecretKey", conn.GetConnectionProperty("_secretkey"));
            c.SetAttr("SecurityToken", conn.GetConnectionProperty("_sessiontoken"));
        }
        /// <summary>
        /// Decides whether an AssumeRole call is needed, comparing AuthScheme in lower case so that
        /// values such as "AwsRootKeys" match.
        /// </summary>
        public static bool NeedsAssumedRole(ConnectionInfo conn) {
            string authScheme = StringUtil.Coalesce(conn.GetConnectionProperty("AuthScheme"), "").ToLower();
            AuthSchemeKind otaType;

            if((("awsrootkeys".Equals(authScheme) 
                        || "awsokta".Equals(authScheme)) 
                        || "awsadfs".Equals(authScheme))) {
                // Root keys and the AWSOkta and AWSADFS schemes never use AssumeRole here.
                return (false);
            }
            else {
                // Any resolved scheme other than AmazonIAM returns false; an RSBException from
                // resolving is ignored, and the MFA and role checks below decide instead.
                try {
                    otaType = SsoConfiguration.ResolveAuthScheme(conn);
                    if((otaType != AuthSchemeKind.AmazonIAM)) {
                        return (false);
                    }
                }
                catch (RSSBus.RSBException) {
                }
                // Both MFA properties must be non-empty; one of them alone falls through to the
                // role ARN test.
                if(((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("MfaSerialNumber")) == false) 
                            && (StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("MfaToken")) == false))) {
                    return (true);
                }
                else  {
                    // AWSRoleARN is preferred over RoleARN; true when either one is set.
                    return (StringUtil.IsNullOrEmpty(StringUtil.Coalesce(conn.GetConnectionProperty("AWSRoleARN"), conn.GetConnectionProperty("RoleARN"))) == false);
                }
            }
        }
        /// <summary>
        /// Calls the AssumeRole operation, caches the returned temporary credentials on the
        /// connection, and pushes an output item that describes them.
        /// </summary>
        public static void AssumeRoleCredentials(RSSBus.RSBContext ctx, ConnectionInfo conn, RSSBus.RSBItem c) {
            string roleARN = StringUtil.Coalesce(conn.GetConnectionProperty("AWSRoleARN"), conn.GetConnectionProperty("RoleARN"));
            c.SetAttr("RoleArn", roleARN);
            c.SetAttr("TemporaryCredentials", "true");
            // The default operation is replaced by AlternateAssumeRoleOperation whenever a role
            // ARN exists, so the default one runs only when no ARN is set, such as the MFA-only
            // case in NeedsAssumedRole.
            RSSBus.RSBOperation getOp = new AssumeRoleOperation();
            if((StringUtil.IsNullOrEmpty(roleARN) == false)) {
                getOp = new AlternateAssumeRoleOperation();
            }

            RSBItem[] results = ctx.GetFeed(getOp, c);
            // Only the first result row is read; an empty result throws with the role ARN in the
            // message.
            if((results.Length > 0)) {
                string AccessKeyId = results[0].GetAttr("accesskeyid");
                string SecretAccessKey = results[0].GetAttr("secretaccesskey");
                string SessionToken = results[0].GetAttr("sessiontoken");
                string CredentialsExpiration = results[0].GetAttr("expiration");
                // Hoist the temporary credentials to the connection item,
                //   since authentication should always be handled at the connection level.
                // 認証は常に接続レベルで処理される必要があるので、
                // 一時的な認証情報を接続アイテムに持ち上げます。
                conn.SetConnectionProperty("_accesskey", AccessKeyId);
                conn.SetConnectionProperty("_secretkey", SecretAccessKey);
                conn.SetConnectionProperty("_sessiontoken", SessionToken);
                conn.SetConnectionProperty("_expires", CredentialsExpiration);
                // The expiry is parsed with an empty format string, and credentialsexpiresin is
                // the raw difference of the two TicksSince1970 values; it is omitted when no
                // expiration is returned.
                if((StringUtil.IsNullOrEmpty(CredentialsExpiration) == false)) {
                    Int64 credExpiration = DateTimeValue.Parse(CredentialsExpiration, "").TicksSince1970();
                    Int64 nowTime = DateTimeValue.Now().TicksSince1970();
                    ctx.GetOutputItem().SetAttr("credentialsexpiresin", (credExpiration - nowTime).ToString());
                }
                // The token is written as semicolon-separated key=value pairs using the same
                // _accesskey, _secretkey, _sessiontoken and _expires names as the connection
                // cache.
                ctx.GetOutputItem().SetAttr("credentialstoken", StringUtil.Format("_accesskey={0};_secretkey={1};_sessiontoken={2};_expires={3}", new string[] {
                                AccessKeyId,
                                SecretAccessKey,
                                SessionToken,
                                CredentialsExpiration}));
                ctx.PushItem();
            }
            else  {
                throw AmazonErrorMessages.CreateException("500", AmazonErrorMessages.FormatMessage("Unable to retrieve temporary credentials with Role: [{0}]."), new object[] {
                                roleARN});
            }
        }
        /// <summary>
        /// Obtains a SAML assertion for the resolved SSO scheme, exchanges it for temporary AWS
        /// credentials, caches them on the connection, and then copies the cache to the item.
        /// </summary>
        private static void RefreshOktaCredentials(ConnectionInfo conn, RSSBus.RSBItem c) {
            if((CredentialsExpired(conn) == true)) {
                // SSO properties are applied before the scheme is resolved again, so the
                // authenticators below see them.
                SsoConfiguration.ApplySsoProperties((EvdeFen.Sql.IDataConnection)conn, c);
                AuthSchemeKind otaType = SsoConfiguration.ResolveAuthScheme(conn);
                string samlResponse = null;

                if((otaType == AuthSchemeKind.Okta)) {
                    samlResponse = new OktaAuthenticator(conn).GetSamlResponse(null);
                }
                else if((otaType == AuthSchemeKind.Adfs)) {
                    samlResponse = new SamlAuthenticator(conn, "urn:amazon:webservices").GetSamlResponse(null);
                }
                else if((otaType == AuthSchemeKind.Azure)) {
                    // For Azure no identity-provider exchange happens here: the Token attribute,
                    // or else OAuthAccessToken, is used as the assertion.
                    samlResponse = StringUtil.Coalesce(c.GetAttr("Token"), c.GetAttr("OAuthAccessToken"));
                }
                else if((otaType == AuthSchemeKind.Ping)) {
                    samlResponse = new PingFederateAuthenticator(conn, conn.GetConnectionProperty("SSOExchangeUrl")).GetSamlAssertion(null);
                }

                // Any scheme not handled above, or an authenticator that returns an empty result,
                // leaves samlResponse empty and ends in the exception naming the provider.
                if((StringUtil.IsNullOrEmpty(samlResponse) == false)) {
                    c.SetAttr("SamlAssertion", samlResponse);

                    // If RoleARN or PrincipalARN is not specified, extract them from the SAML response.
                    if((StringUtil.IsNullOrEmpty(c.GetAttr("RoleARN")) || StringUtil.IsNullOrEmpty(c.GetAttr("PrincipalARN")))) {
                        // ARNs are taken from the assertion only when RoleARN or PrincipalARN is
                        // empty, and both are then overwritten from the same pair.
                        if(object.ReferenceEquals(conn.GetLogger(), null) == false) {
                            conn.GetLogger().Log(5, "", "The AWSPrincipalARN or AWSRoleARN connection property is empty. Trying to extract them from the SAML response.");
                        }
                        string decodedSaml = StringUtil.Base64Decode(samlResponse);
                        ArnPairList<string[]> roleArns = RoleArnsInSaml(decodedSaml);
                        // Exactly one pair is used automatically; a count of zero also takes the
                        // else branch and throws the same message.
                        if(roleArns.Count() == 1) {
                            c.SetAttr("RoleARN", roleArns.Get(0)[0]);
                            c.SetAttr("PrincipalARN", roleArns.Get(0)[1]);
                        }
                        else  {
                            if(object.ReferenceEquals(conn.GetLogger(), null) == false) {
                                conn.GetLogger().Log(5, "", "Found more than one RoleARN/PrincipalARN pair in the SAML response. Please set AWSPrincipalARN and AWSRoleARN manually.");
                            }
                            throw new RSSBus.RSBException("AmazonAdoUtilsV2", "Found more than one RoleARN/PrincipalARN pair in the SAML response. Please set AWSPrincipalARN and AWSRoleARN manually.");
                        }
                    }
                    // The exchange result is only cached when a session token comes back, so a
                    // failed call leaves any previous credentials untouched.
                    SamlRoleCredentials inputs = new SamlRoleCredentials();
                    inputs.Execute(conn, c);
                    if((StringUtil.IsNullOrEmpty(inputs.GetSessionToken()) == false)) {
                        conn.SetConnectionProperty("_accesskey", inputs.GetAccessKey());
                        conn.SetConnectionProperty("_secretkey", inputs.GetSecretKey());
                        conn.SetConnectionProperty("_sessiontoken", inputs.GetSessionToken());
                        conn.SetConnectionProperty("_expires", inputs.GetExpiration());
                    }
                    else  {
                        throw AmazonErrorMessages.CreateException("500", AmazonErrorMessages.FormatMessage("Unable to retrieve temporary credentials with Role: [{0}]."), new object[] {
                                        c.GetAttr("RoleARN")});
                    }
                }
                else  {
                    throw AmazonErrorMessages.CreateException("500", AmazonErrorMessages.FormatMessage("Unable to retrieve the SAML response from the {0} identity provider."), new object[] {
                                    SsoConfiguration.GetAuthSchemeName(otaType)});
                }
            }
            c.SetAttr("AccessKey", conn.GetConnectionProperty("_accesskey"));
            c.SetAttr("SecretKey", conn.GetConnectionProperty("_secretkey"));
            c.SetAttr("SecurityToken", conn.GetConnectionProperty("_sessiontoken"));
        }
        /// <summary>
        /// Returns true when _expires is empty, so the first call on a connection always triggers a
        /// fetch.
        /// </summary>
        private static bool CredentialsExpired(ConnectionInfo conn) {
            bool credExpired = false;
            if((StringUtil.IsNullOrEmpty(conn.GetConnectionProperty("_expires")) == false)) {
                // The cached value must match the yyyy-MM-dd'T'HH:mm:ssZ layout that the fetchers
                // store.
                DateTimeValue expiration = DateTimeValue.Parse(conn.GetConnectionProperty("_expires"), "yyyy-MM-dd\'T\'HH:mm:ssZ");
                DateTimeValue now = DateTimeValue.Now();
                // Check to see if the token will expire in the next 2 minutes
                // トークンが次の2分以内に切れるかどうかを確認する
                if(((expiration.TicksSince1970() - now.TicksSince1970()) < 120)) {
                    credExpired = true;
                }
            }
            else  {
                credExpired = true;
            }
            return credExpired;
        }
        /// <summary>
        /// Get RoleArns from SAML response.
        /// </summary>
        /// <param name="samlReponse">Saml response which is base64-decoded.</param>
        private static ArnPairList<string[]> RoleArnsInSaml(string samlReponse) {
            // Collects [roleArn, providerArn] pairs, with the role always first whatever order the
            // SAML value uses.
            ArnPairList<string[]> roleArns = new ArnPairList<string[]>();
            // The decoded XML passed to SelectPath is read through this wrapper, with no parser
            // object supplied to its constructor.
            XmlReaderWrapper n = new XmlReaderWrapper((DocumentParserBase)null);
            n.SelectPath(samlReponse);
            // A response without the AttributeStatement path throws at once instead of returning
            // an empty list.
            if(((n.TryMove("/samlp:Response/Assertion/AttributeStatement") == false))) {
                throw new RSSBus.RSBException("AmazonAdoUtilsV2", "Getting Arn is failed. The XPath is not found. XPath:/samlp:Response/Assertion/AttributeStatement.");
            }
            n.SetPath("/samlp:Response/Assertion/AttributeStatement");
            // The children of AttributeStatement are visited with 1-based bracket indexes, so the
            // loop index is shifted by one when building each path.
            int assertionCount = n.TextNodeCount();
            bool isExist = false;
            int assertionIndex;
            for (assertionIndex = 0; (assertionIndex < assertionCount); assertionIndex = (assertionIndex + 1)) {
                n.SetPath((("/samlp:Response/Assertion/AttributeStatement/[" + (assertionIndex + 1).ToString()) + "]"));
                int attributeCount = n.NamespaceCount();
                for (int attributeIndex = 0; (attributeIndex < attributeCount); attributeIndex = (attributeIndex + 1)) {
                    // An attribute matches when its Name equals the AWS role attribute URI; both
                    // loops exit on the first match, leaving assertionIndex on that child.
                    if((StringUtil.AreEqual("Name", n.NamespacePrefix(attributeIndex)) 
                                && StringUtil.AreEqual("https://aws.amazon.com/SAML/Attributes/Role", n.ResultText(attributeIndex)))) {
                        isExist = true;
                        break;
                    }
                }
                if((isExist == true)) {
                    break;
                }
            }
            // When no child matched, the search fails with an exception rather than returning an
            // empty list.
            if((isExist == false)) {
                throw new RSSBus.RSBException("AmazonAdoUtilsV2", "Getting Arn is failed. The Arn Attribute is not found.");
            }
            n.SetPath((("/samlp:Response/Assertion/AttributeStatement/[" + (assertionIndex + 1).ToString()) + "]"));
            int valueCount = n.TextNodeCount();
            for (int valueIndex = 0; (valueIndex < valueCount); valueIndex = (valueIndex + 1)) {
                // Each value under the matching attribute is read in turn, again using 1-based
                // indexes.
                n.SetPath((((("/samlp:Response/Assertion/AttributeStatement/[" + (assertionIndex + 1).ToString()) + "]/[") + (valueIndex + 1).ToString()) + "]"));
                string arnsString = n.CurrentText();
                // Each value must split on a comma into exactly two parts; any other count throws
                // and includes the offending text in the message.
                string[] arnsArray = StringUtil.Split(arnsString, ",");
                if(((object.ReferenceEquals(arnsArray, null) == true) 
                            || (arnsArray.Length != 2))) {
                    throw new RSSBus.RSBException("AmazonAdoUtilsV2", ("Getting Arn is failed. The Arn format is incorrect. arns:" + arnsString));
                }
                string[] roleArn = null;
                if(((arnsArray[0].Contains(":role") == true) 
                            && (arnsArray[1].Contains(":saml-provider") == true))) {
                    roleArn = arnsArray;
                }
                else  {
                    // For example "arn:aws:iam::1:saml-provider/P,arn:aws:iam::1:role/R" is
                    // swapped to [role/R, saml-provider/P]; a value matching neither order is
                    // skipped without error.
                    if(((arnsArray[1].Contains(":role") == true) 
                                && (arnsArray[0].Contains(":saml-provider") == true))) {
                        roleArn = new string[] {
                                arnsArray[1],
                                arnsArray[0]};
                    }
                }
                if((object.ReferenceEquals(roleArn, null) == false)) {
                    roleArns.Add(roleArn);
                }
            }
            return roleArns;
        }
    }
}

namespace SharePointConnector
{
    using System;
    using System.IO;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using System.Threading;
    using System.Data;
    using Microsoft.VisualBasic;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Management;
    using System.Data.SqlTypes;
    using EvdeFen.Sql;
    using System.Security.Cryptography.X509Certificates;
    using RSSBus;
    using System.Data.Common;
    using System.Security.Cryptography.X509Certificates;
    using System.IO;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Data;
    using System.Data.SqlTypes;
    using System.Linq;
    using System.Transactions;



    using System.Threading;





    /// <summary>
    /// Static holder of XPath locations and namespace declarations for reading error responses; the
    /// private constructor prevents instances.
    /// </summary>
    internal class AmazonErrorPaths {
        // Error
        public static string[] errorCodeXPaths = new string[] { "/ErrorResponse/Error/Code"};
        /// <summary>
        /// These are the matching locations for the error message text.
        /// </summary>
        public static string[] errorMessageXPaths = new string[] { "/ErrorResponse/Error/Message"};
        /// <summary>
        /// The two declarations use the same namespace URI, once with the amz prefix and once
        /// without a prefix.
        /// </summary>
        public static string namespacePrefixDeclaration = "<ns prefix='amz' name='http://www.vendor.example/ns?AmazonOps/v1/'/>";
        public static string namespaceDeclaration = "<ns name='http://www.vendor.example/ns?AmazonOps/v1/'/>";
        private AmazonErrorPaths() {
        }
    }

}

namespace SharePointConnector
{
using System;
    using System.IO;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using System.Threading;
    using System.Data;
    using Microsoft.VisualBasic;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Management;
    using System.Data.SqlTypes;
    using EvdeFen.Sql;
    using System.Security.Cryptography.X509Certificates;
    using RSSBus;
    using System.Data.Common;
    using System.Security.Cryptography.X509Certificates;
    using System.IO;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Data;
    using System.Data.SqlTypes;
    using System.Linq;
    using System.Transactions;



    using System.Threading;




    
    /// <summary>
    /// Holds the single shared message table used when error text is localized.
    /// </summary>
    internal class AmazonErrorMessages : ConnectorBase4 {
        /// <summary>
        /// A single instance created at type load; FormatMessage and CreateException always pass
        /// this instance.
        /// </summary>
        public static AmazonErrorMessages Instance = new AmazonErrorMessages();

        /// <summary>
        /// Keys are English message templates, placeholders included, and values are their Japanese
        /// forms; lookups need the exact English text.
        /// </summary>
        private readonly StringMap<string, string> messages;

        protected internal AmazonErrorMessages() {
            messages = new StringMap<string, string>();
            messages.Add("SELECT statement was not specified.", "SELECTステートメントが指定されていません。");
            messages.Add("No items found.", "項目が見つかりませんでした。");
            messages.Add("You must input an equal number of AttributeDefinitions_AttributeName and AttributeDefinitions_AttributeType.", "attributedefinitions_attributenameとattributedefinitions_attributetypeの同数を入力する必要があります。");
            messages.Add("An equal number of inputs for each of the GlobalSecondaryIndexes must be specified.", "各GlobalSecondaryIndexesに対して同数の入力を指定する必要があります。");
            messages.Add("At least one primary key must be specified and no more than two can be specified. If more keys are needed, insert them as GlobalSecondaryIndexes or LocalSecondaryIndexes.", "1個以上のプライマリキーを指定する必要がありますが、2個以上のプライマリキーを指定できません。2個以上のキーが必要な場合は、GlobalSecondaryIndexesまたはLocalSecondaryIndexesとしてご入力ください。");
            messages.Add("An equal number of primary attribute names and key types must be specified.", "プライマリ属性名とキー型の同数を指定する必要があります。");
            messages.Add("An equal number of inputs for each of the LocalSecondaryIndexes must be specified.", "各LocalSecondaryIndexesに対して同数の入力を指定する必要があります。");
            messages.Add("The input value type of {0} is invalid. Only the value types of B, BS, S, SS, N, and NS are available.", "入力した{0}の値型は無効です。B、BS、S、SS、N、NSの値型だけが利用可能です。");
            messages.Add("At least one attribute must be specified. A value and value type must be specified for each input attribute.", "1つ以上の属性を指定する必要があります。入力した各属性に対する値と値型を指定する必要があります。");
            messages.Add("A value and value type must be specified for each input ExclusiveStartKey.", "入力した各exclusivestartkeyに対する値と値型を指定する必要があります。");
            messages.Add("Both ReadCapacityUnits and WriteCapacityUnits must be specified in order to update Provisioned Throughput for the table.", "テーブル用のProvisioned Throughputを更新するには、ReadCapacityUnitsとWriteCapacityUnitsの両方を指定する必要があります。");
            messages.Add("This operation is not supported for the GAE platform.", "この動作はGAEプラットフォームでサポートされていません。");
            messages.Add("Invalid sort option", "無効なソートオプション。");
            messages.Add("Sort option cannot be inverted", "ソートオプションを反転できません。");
            messages.Add("The number of input parameter names (param_name) must match the number of parameter values (param_value)", "パラメーター名（param_name）のエントリ数はパラメーター値（param_value）のエントリ数と同じでなければなりません。");
            messages.Add("Unable to determine the name of the temporary table used to perform the batch operation.", "バッチ操作の実行に使用する一時テーブルの名前を特定できません。");
            messages.Add("An Access Key must be specified.", "アクセスキーを指定する必要があります。");
            messages.Add("A Secret Key must be specified.", "シークレットキーを指定する必要があります。");
            messages.Add("Invalid JSON input for the column {0}. Input the array in JSON format with no child elements.", "列{0}のJSON入力が無効です。子要素を持たないJSON形式の配列を入力してください。");
            messages.Add("Multiple values returned for a single-value column.", "単一値の列に対して複数の値が返されました。");
            messages.Add("OR is not available: DynamoDB supports combining conditions with only the AND operator.", "OR演算子は使用できません。DynamoDBは、AND演算子を使用した条件の組み合わせだけをサポートします。");
            messages.Add("An array column must be filtered by the CONTAINS or BETWEEN keyword.", "配列列は、CONTAINSまたはBETWEENキーワードによってフィルター処理する必要があります。");
            messages.Add("No tables found. Please check your connection settings.", "テーブルがありません。接続設定を確認してください。");
            messages.Add("The conditions for an update must use the = or IS operator. More advanced conditions are not supported by DynamoDB.", "更新の条件には、=またはIS演算子を使用する必要があります。DynamoDBは、これより高度な条件をサポートしていません。");
            // This entry maps to the same English text, so Japanese requests still get the English
            // message.
            messages.Add("Unknown region [{0}], please select one of the following: [{1}].", "Unknown region [{0}], please select one of the following: [{1}].");
        }

        /// <summary>
        /// Returns the Japanese text only when language equals ErrorFormatter.Japanese and the
        /// table has a non-empty entry for the exact string; otherwise it returns the input
        /// unchanged. language must not be null, because Equals is called on it.
        /// </summary>
        public string Localize(String language, string str)
        {
            var result = str;

            if (language.Equals(ErrorFormatter.Japanese))
            {
                var s = messages.Get(str);

                if (StringUtil.IsNullOrEmpty(s) == false)
                {
                    result = s;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Hands the format, the args and the shared instance to ErrorFormatter.Format.
        /// </summary>
        public static string FormatMessage(string format, params object[] args) {
            return ErrorFormatter.Format(Instance, format, args);
        }

        /// <summary>
        /// Builds the exception through ErrorFormatter with the shared instance, so callers pass
        /// the English template and the arguments separately.
        /// </summary>
        public static RSBException CreateException(string errorCode, string errorMessage, params object[] args) {
            RSBException returnErr = ErrorFormatter.CreateException(
                Instance,
                errorCode,
                errorMessage,
                args
            );
            return returnErr;
        }
    }

}

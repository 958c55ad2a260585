/*
 * Resolves SSO settings for a connection from two sources: the SSOProperties string, parsed into
 * case-insensitive SsoProperties, and individual connection properties. Candidate names are tried
 * in a fixed order, and for each name the SSO property comes before the connection property of the
 * same name. A plain connection property such as user, password, SSOLoginUrl or authscheme is the
 * last fallback. The class also maps scheme names to AuthSchemeKind and back, and passes HTML to
 * SamlHtmlExtractor.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    internal class SsoConfiguration
    {
        private SsoConfiguration() { }

        public static AuthSchemeKind ResolveAuthScheme(IDataConnection connection)
        {
            SsoProperties properties = SsoConfiguration.ParseSsoProperties(connection);
            string[] names = new string[4] { "IdpName", "IdProvider", "SSOProvider", "IdPType" };
            string text = null;
            foreach (string name in names)
            {
                // SSOProvider is skipped unless the usesso property reads as true; false is
                // assumed when it is absent.
                if (name.Equals("SSOProvider") && !StringUtil.ToBool((string)connection.GetConnectionProperty("usesso"), false))
                        continue;
                if (!StringUtil.IsNullOrEmpty(properties.Lookup(name)))
                {
                    text = properties.Lookup(name);
                    break;
                }
                if (!StringUtil.IsNullOrEmpty((string)connection.GetConnectionProperty(name)))
                {
                    text = (string)connection.GetConnectionProperty(name);
                    break;
                }
            }
            // Example: with none of the four names set and authscheme=okta, the fallback text
            // matches OKTA ignoring case; empty or unrecognised text gives AuthSchemeKind.None.
            if (StringUtil.IsNullOrEmpty(text))
                text = (string)connection.GetConnectionProperty("authscheme");
            AuthSchemeKind result = AuthSchemeKind.None;
            if (!StringUtil.IsNullOrEmpty(text))
            {
                if (StringUtil.EqualsIgnoreCase(text, "OKTA"))
                    result = AuthSchemeKind.OKTA;
                else if (StringUtil.EqualsIgnoreCase(text, "ADFS"))
                    result = AuthSchemeKind.ADFS;
                else if (StringUtil.EqualsIgnoreCase(text, "AzureAD"))
                    result = AuthSchemeKind.AZUREAD;
                else if (StringUtil.EqualsIgnoreCase(text, "OneLogin"))
                    result = AuthSchemeKind.ONELOGIN;
                else if (StringUtil.EqualsIgnoreCase(text, "PingFederate"))
                    result = AuthSchemeKind.PingFederate;
            }
            return result;
        }

        /// <summary>
        /// Reverses the mapping in ResolveAuthScheme; None and any other value give an empty
        /// string.
        /// </summary>
        public static string GetAuthSchemeName(AuthSchemeKind scheme)
        {
            string result = "";
            if (scheme == AuthSchemeKind.OKTA)
                result = "OKTA";
            else if (scheme == AuthSchemeKind.ADFS)
                result = "ADFS";
            else if (scheme == AuthSchemeKind.AZUREAD)
                result = "AzureAD";
            else if (scheme == AuthSchemeKind.ONELOGIN)
                result = "OneLogin";
            else if (scheme == AuthSchemeKind.PingFederate)
                result = "PingFederate";
            return result;
        }

        /// <summary>
        /// Copies every pair onto item as read, without the key and value handling of
        /// ParseSsoProperties. Parsing failures become RSBException with an empty source and the
        /// original as the inner exception.
        /// </summary>
        public static void ApplySsoProperties(IDataConnection connection, RSBItem item)
        {
            if (!StringUtil.IsNullOrEmpty((string)connection.GetConnectionProperty("SSOProperties")))
            {
                try
                {
                    ConnectionStringReader reader = new ConnectionStringReader((string)connection.GetConnectionProperty("SSOProperties"));
                    ConnectionStringPair pair;
                    while ((pair = reader.q()) != null)
                    {
                        item.SetAttr(pair.M, pair.x);
                    }
                }
                catch (Exception ex)
                {
                    throw new RSBException("", StringUtil.Td(ex), ex);
                }
            }
        }

        public static string GetUser(IDataConnection connection, SsoProperties properties) 
        {
            // The first non-empty value among IdpSystemUserName, SSOUser and IdpUser wins, each
            // name tried in the SSO properties and then the connection; otherwise the user
            // property is returned, even if empty.
            string[] names = new string[3] { "IdpSystemUserName", "SSOUser", "IdpUser" };
            foreach (string name in names)
            {
                if (!StringUtil.IsNullOrEmpty(properties.Lookup(name)))
                    return properties.Lookup(name);
                if (!StringUtil.IsNullOrEmpty((string)connection.GetConnectionProperty(name)))
                    return (string)connection.GetConnectionProperty(name);
            }
            return (string)connection.GetConnectionProperty("user");
        }

        public static string GetPassword(IDataConnection connection, SsoProperties properties) 
        {
            // Same search as GetUser, over IdpSystemPassword, SSOPassword and IdPPassword, falling
            // back to the password property.
            string[] names = new string[3] { "IdpSystemPassword", "SSOPassword", "IdPPassword" };
            foreach (string name in names)
            {
                if (!StringUtil.IsNullOrEmpty(properties.Lookup(name)))
                    return properties.Lookup(name);
                if (!StringUtil.IsNullOrEmpty((string)connection.GetConnectionProperty(name)))
                    return (string)connection.GetConnectionProperty(name);
            }
            return (string)connection.GetConnectionProperty("password");
        }

        public static string GetLoginUrl(IDataConnection connection, SsoProperties properties, AuthSchemeKind scheme)
        {
            // Okta tries OktaAppEmbedLink, AppEmbedLink and then IdpUrl; every other scheme tries
            // only IdpUrl. SSOLoginUrl is the final fallback.
            string[] names = scheme != AuthSchemeKind.OKTA ? new string[1] { "IdpUrl" } : new string[3]
            {
                "OktaAppEmbedLink",
                "AppEmbedLink",
                "IdpUrl"
            };
            foreach (string name in names)
            {
                if (!StringUtil.IsNullOrEmpty(properties.Lookup(name)))
                    return properties.Lookup(name);
                if (!StringUtil.IsNullOrEmpty((string)connection.GetConnectionProperty(name)))
                    return (string)connection.GetConnectionProperty(name);
            }
            return (string)connection.GetConnectionProperty("SSOLoginUrl");
        }

        public static string ExtractSamlFromHtml(string html) 
        {
            return new SamlHtmlExtractor().ExtractSaml(html);
        }

        public static string GetMfaPassCode(IDataConnection connection, SsoProperties properties) 
        {
            // Checks the SSO property first, then the connection property, with an empty string as
            // the last fallback.
            return StringUtil.IfEmpty(properties.Lookup("MFAPassCode"), StringUtil.IfEmpty((string)connection.GetConnectionProperty("MFAPassCode"), ""));
        }

        /// <summary>
        /// An empty SSOProperties string gives an empty map. Pairs with a null key are skipped, and
        /// so are keys that ContainsKey already reports. A null value is stored as an empty string.
        /// Each value is passed to StringUtil.wL with the pattern \s+ before it is stored. Parsing
        /// errors become RSBException with the original as the inner exception.
        /// </summary>
        internal static SsoProperties ParseSsoProperties(IDataConnection connection)
        {
            try
            {
                string text = (string)connection.GetConnectionProperty("SSOProperties");
                SsoProperties properties = new SsoProperties();
                if (!StringUtil.IsNullOrEmpty(text))
                {
                    ConnectionStringReader reader = new ConnectionStringReader(text);
                    ConnectionStringPair pair;
                    while ((pair = reader.q()) != null)
                    {
                        if (pair.W != null && !properties.ContainsKey(pair.W))
                        {
                            string value = (pair.x == null) ? "" : pair.x;
                            value = StringUtil.wL(value, "\\s+", "");
                            properties.Wu(pair.W, value);
                        }
                    }
                }
                return properties;
            }
            catch (Exception ex)
            {
                throw new RSBException("", StringUtil.Td(ex), ex);
            }
        }
    }
}

/*
 * Fills OAuth and login keys of a child ConnectionSettings from a parent connection. The parent
 * comes from casting handle.BK("language.service") to LanguageService and calling
 * rT("_connection"); when that yields null nothing is changed. For most keys the parent's BB value
 * goes to settings.Tr only when StringUtil.BH is true for the child's value and false for the
 * parent's, so a key is copied only under that pairing. The grant type is settled before user and
 * password, because those two are copied only for a PASSWORD grant, and StringUtil.gW is called
 * last with both objects.
 */
namespace ProviderMetadata {
    using System;
    
    internal class OAuthConfigurator {
        public static void ApplyOAuthSettings(ExecutionHandle handle, ConnectionSettings settings) {
            LanguageService languageService = ((LanguageService)(handle.BK(@"language.service")));
            ConnectionSettings parent = languageService.rT("_connection");
            if ((parent != null)) {
                // connectionobject is copied without any BH test, so whenever a parent exists its
                // value replaces the child's.
                settings.Tr("connectionobject", parent.BB("connectionobject"));
                // When BH is true for the child's OAuthVersion, the parent's value is taken if BH
                // is false for it, and otherwise "1.0" is written; when BH is false for the
                // child's value, neither branch writes anything.
                if (((StringUtil.BH(settings.BB("OAuthVersion")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthVersion")) == false))) {
                    settings.Tr("OAuthVersion", parent.BB("OAuthVersion"));
                }
                else {
                    if ((StringUtil.BH(settings.BB("OAuthVersion")) == true)) {
                        settings.Tr("OAuthVersion", "1.0");
                    }
                }
                if (((StringUtil.BH(settings.BB("OAuthAccessToken")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthAccessToken")) == false))) {
                    settings.Tr("OAuthAccessToken", parent.BB("OAuthAccessToken"));
                }
                if (((StringUtil.BH(settings.BB("OAuthRefreshToken")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthRefreshToken")) == false))) {
                    settings.Tr("OAuthRefreshToken", parent.BB("OAuthRefreshToken"));
                }
                if (((StringUtil.BH(settings.BB("OAuthAccessTokenSecret")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthAccessTokenSecret")) == false))) {
                    settings.Tr("OAuthAccessTokenSecret", parent.BB("OAuthAccessTokenSecret"));
                }
                if (((StringUtil.BH(settings.BB("OAuthClientId")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthClientId")) == false))) {
                    settings.Tr("OAuthClientId", parent.BB("OAuthClientId"));
                }
                if (((StringUtil.BH(settings.BB("OAuthClientSecret")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthClientSecret")) == false))) {
                    settings.Tr("OAuthClientSecret", parent.BB("OAuthClientSecret"));
                }
                if (((StringUtil.BH(settings.BB("CallbackUrl")) == true) 
                            && (StringUtil.BH(parent.BB("CallbackUrl")) == false))) {
                    settings.Tr("CallbackUrl", parent.BB("CallbackUrl"));
                }
                // The child key IncludeCallbackURL is filled from the parent key
                // OAuthIncludeCallbackURL, unlike the neighbouring keys, which use one name on
                // both sides.
                if (((StringUtil.BH(settings.BB("IncludeCallbackURL")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthIncludeCallbackURL")) == false))) {
                    settings.Tr("IncludeCallbackURL", parent.BB("OAuthIncludeCallbackURL"));
                }
                if (((StringUtil.BH(settings.BB("OAuthAuthorizationUrl")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthAuthorizationUrl")) == false))) {
                    settings.Tr("OAuthAuthorizationUrl", parent.BB("OAuthAuthorizationUrl"));
                }
                if (((StringUtil.BH(settings.BB("OAuthAccessTokenUrl")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthAccessTokenUrl")) == false))) {
                    settings.Tr("OAuthAccessTokenUrl", parent.BB("OAuthAccessTokenUrl"));
                }
                if (((StringUtil.BH(settings.BB("OAuthRefreshTokenUrl")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthRefreshTokenUrl")) == false))) {
                    settings.Tr("OAuthRefreshTokenUrl", parent.BB("OAuthRefreshTokenUrl"));
                }
                if (((StringUtil.BH(settings.BB("OAuthRequestTokenUrl")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthRequestTokenUrl")) == false))) {
                    settings.Tr("OAuthRequestTokenUrl", parent.BB("OAuthRequestTokenUrl"));
                }
                // Each entry from Wm(..., ",") must hold "=" somewhere other than its last
                // character, or a DataAccessException ends the method with the earlier keys
                // already written. Name and value split at the first "=": "a=b=c" gives name "a"
                // and value "b=c", while "a" or "a=" throws.
                if ((StringUtil.BH(parent.BB("OAuthParams")) == false)) {
                    string[] oauthParams = StringUtil.Wm(parent.BB("OAuthParams"), ",");
                    for (int i = 0; (i < oauthParams.Length); i = (i + 1)) {
                        if (((oauthParams[i].IndexOf("=") == -1) 
                                    || (oauthParams[i].IndexOf("=") == (oauthParams[i].Length - 1)))) {
                            throw new DataAccessException("OAuthConnection", "Invalid OAuth parameter. Use the syntax paramname=value.");
                        }
                        String param = oauthParams[i];
                        String name = StringCutter.SubstringBetween(param, 0, oauthParams[i].IndexOf("="));
                        String value = StringCutter.SubstringBetween(param, (oauthParams[i].IndexOf("=") + 1), oauthParams[i].Length);
                        // Written under "OAuthParam:" plus the name, and only when BH is true for
                        // the child's current value at that key.
                        if ((StringUtil.BH(settings.BB((@"OAuthParam:" + name))) == true)) {
                            settings.Tr((@"OAuthParam:" + name), value);
                        }
                    }
                }
                // grantType starts as the child's GrantType; when the parent's OAuthGrantType
                // replaces it, the value is upper-cased before being stored, so "password" becomes
                // "PASSWORD".
                string grantType = settings.BB("GrantType");
                if (((StringUtil.BH(grantType) == true) 
                            && (StringUtil.BH(parent.BB("OAuthGrantType")) == false))) {
                    grantType = parent.BB("OAuthGrantType").ToUpper();
                    settings.Tr("GrantType", grantType);
                }
                // The comparison with PASSWORD ignores case, so a child value such as "Password"
                // also qualifies; the parent's capitalised User and Password keys feed the child's
                // lowercase user and password keys.
                if (((!(StringUtil.BH(grantType)) 
                            && (StringCutter.EqualsIgnoreCase(grantType, "PASSWORD") == true)) 
                            && ((StringUtil.BH(settings.BB("user")) == true) 
                            && (StringUtil.BH(parent.BB("User")) == false)))) {
                    settings.Tr("user", parent.BB("User"));
                }
                if (((!(StringUtil.BH(grantType)) 
                            && (StringCutter.EqualsIgnoreCase(grantType, "PASSWORD") == true)) 
                            && ((StringUtil.BH(settings.BB("password")) == true) 
                            && (StringUtil.BH(parent.BB("Password")) == false)))) {
                    settings.Tr("password", parent.BB("Password"));
                }
                if (((StringUtil.BH(settings.BB("otheroptions")) == true) 
                            && (StringUtil.BH(parent.BB("OAuthOptions")) == false))) {
                    settings.Tr("otheroptions", parent.BB("OAuthOptions"));
                }
                // gW runs only after every copy above, so it receives settings that already hold
                // the parent's values.
                StringUtil.gW(settings, parent);
            }
        }
    }
}

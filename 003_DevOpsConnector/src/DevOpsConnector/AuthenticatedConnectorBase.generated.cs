/*
 * Copies authentication-related connection properties into the per-command Settings row.
 * Initialize binds the connection and settings, writes callback and OAuth endpoint values
 * according to AuthType, adds SSO properties for the Sso type, then calls the OnInitialized hook.
 * The Copy helpers are thin wrappers that fill in fixed arguments and all end in
 * SetConnectionProperty. That method decides whether a connection property, an existing setting or
 * a default value is stored.
 */
using System;
using System.Data;
using System.Data.CData;
namespace DevOpsConnector
{
   // Authenticator base class. Handles settings common to authenticators.
   internal  abstract partial class AuthenticatedConnectorBase : IConnectorBase
   {
      protected internal string AuthorizeUrl;
      protected internal string RequestTokenUrl;
      protected internal string AccessTokenUrl;
      protected internal string Scope;
      protected internal EvdeFen.Sql.IDataConnection Connection;
      protected internal DataRow2 Settings;

      public virtual void Initialize(IRequestContext context,EvdeFen.Sql.IDataConnection connection,DataRow2 settings)
      {
         // Bind must come first, because WriteAuthSettings and the SSO step write into the
         // Settings row that it stores.
         Bind(context, connection, settings);
         this.WriteAuthSettings();
         if (this.AuthType == AuthenticatedConnectorBase.AuthTypeKind.Sso)
         {
            ApplySsoProperties();
         }
         OnInitialized();
      }

      public virtual void Bind(IRequestContext context,EvdeFen.Sql.IDataConnection connection,DataRow2 settings)
      {
         Connection = connection;
         Settings = settings;
         ColumnLister.ApplyConnectionDefaults(settings, connection);
      }

      /// <summary>
      /// useCDataCallback is written for every AuthType, but only OAuth2 and OAuth1 add endpoint
      /// URLs. OAuth1 alone also writes request_token_url and scope.
      /// </summary>
      public virtual void WriteAuthSettings()
      {
         Settings.SetValue("useCDataCallback", StringUtil.FromBool(UseCallback));
         if (this.AuthType == AuthenticatedConnectorBase.AuthTypeKind.OAuth2)
         {
            AuthDefaults.ApplyOAuth2Settings(Connection, Settings, ServerUrl, this.UserName, CallbackUrl);
            Settings.SetValue("access_token_url", AccessTokenUrl);
            Settings.SetValue("authorize_url", AuthorizeUrl);
         }
         else if (this.AuthType == AuthenticatedConnectorBase.AuthTypeKind.OAuth1)
         {
            AuthDefaults.ApplyOAuth1Settings(Connection, Settings, ServerUrl, this.UserName, CallbackUrl);
            Settings.SetValue("authorize_url", AuthorizeUrl);
            Settings.SetValue("request_token_url", this.RequestTokenUrl);
            Settings.SetValue("access_token_url", AccessTokenUrl);
            Settings.SetValue("scope", Scope);
         }
      }

      /// <summary>
      /// Copies the fixed SSO properties, then parses SSOProperties into key/value pairs that are
      /// written straight into Settings under their own keys, bypassing GetSettingName. Any
      /// exception during parsing or copying is swallowed, so pairs already written before the
      /// failure remain.
      /// </summary>
      public virtual void ApplySsoProperties()
      {
         this.CopyProperty("usesso");
         this.CopyProperty("SSOProvider");
         this.CopyProperty("SSOLoginUrl");
         this.CopyProperty("SSOUser");
         this.CopyProperty("SSOPassword");
         try
         {
            ObjectDictionary properties = ColumnLister.ParseProperties(Connection.GetConnectionProperty("SSOProperties"));
            Enumerator2 keys = properties.GetKeyEnumerator();
            while (keys.HasNext())
            {
               string key = (string)keys.Next();
               string value = (string)properties.Get(key);
               Settings.SetValue(key, value);
            }
         }
         catch (System.Exception)
         {
            //Incorrect custom authentication properties
         }
      }

      public virtual void OnInitialized()
      {
      }

      /// <summary>
      /// CopyProperty passes required as false, SetPropertyValue adds an allowed-value list, and
      /// CopyPropertyUsingDefault adds trimSlash. Each of these helpers reaches
      /// SetConnectionProperty with a null default and preferSettings set to true.
      /// </summary>
      protected internal bool CopyProperty(string name)
      {
         return CopyPropertyOptional(name, false);
      }

      protected internal bool SetPropertyValue(string name,string allowedValues)
      {
         return CopyPropertyWithFallback(name, false, allowedValues);
      }

      protected internal bool CopyPropertyOptional(string name,bool required)
      {
         return this.CopyPropertyFull(name, required, (string) null, false);
      }

      protected internal bool CopyPropertyWithFallback(string name,bool required,string allowedValues)
      {
         return this.CopyPropertyFull(name, required, allowedValues, false);
      }

      protected internal bool CopyPropertyUsingDefault(string name,bool required,bool trimSlash)
      {
         return this.CopyPropertyFull(name, required, (string) null, trimSlash);
      }

      protected internal bool CopyPropertyFull(string name,bool required,string allowedValues,bool trimSlash)
      {
         return CopyPropertyInternal(name, required, allowedValues, trimSlash, null);
      }

      protected internal bool CopyPropertyInternal(string name,bool required,string allowedValues,bool trimSlash,string defaultValue)
      {
         return SetConnectionProperty(name, required, allowedValues, trimSlash, defaultValue, true);
      }

      /// <summary>
      /// A copy happens only when the connection property is non-empty. With preferSettings, a
      /// non-empty value already in Settings under the same name wins over the property. The chosen
      /// value loses one trailing slash if asked, is checked against allowedValues and is stored
      /// under GetSettingName(name). When the property is empty, a required one with no default
      /// throws, a default is stored without the check, and otherwise nothing is written and false
      /// is returned. Example: "base/" with trimSlash true stores "base".
      /// </summary>
      protected internal virtual bool SetConnectionProperty(string name,bool required,string allowedValues,bool trimSlash,string defaultValue,bool preferSettings)
      {
         bool found = true;
         if (!StringUtil.IsNullOrEmpty(Connection.GetConnectionProperty(name)))
         {
            string value = preferSettings && !StringUtil.IsNullOrEmpty(Settings.GetValue(name)) ? Settings.GetValue(name) : Connection.GetConnectionProperty(name);
            value = NormalizeUrl(value, trimSlash);
            ValidateAllowedValues(name, value, allowedValues);
            Settings.SetValue(GetSettingName(name), value);
         }
         else
         {
            if (required && StringUtil.IsNullOrEmpty(defaultValue))
            {
               //Missing property and no default.
               throw global::ConnectorException.Create("500", "{0} connection property is required.", new string[] { name });
            }
            if (!StringUtil.IsNullOrEmpty(defaultValue))
            {
               Settings.SetValue(GetSettingName(name), defaultValue);
            }
            else
            {
               found = false;
            }
         }
         return found;
      }

      /// <summary>
      /// Removes at most one trailing slash, so "a//" becomes "a/". Without trimSlash the value
      /// passes through unchanged.
      /// </summary>
      protected internal virtual string NormalizeUrl(string url,bool trimSlash)
      {
         string normalized;
         if (!trimSlash)
         {
            normalized = url;
         }
         else if (url.EndsWith("/"))
         {
            normalized = StringHelper.Substring(url, 0, url.Length - 1);
         }
         else
         {
            normalized = url;
         }
         return normalized;
      }

      /// <summary>
      /// Identity mapping that subclasses can override to store a property under a different
      /// setting key.
      /// </summary>
      protected internal virtual string GetSettingName(string name)
      {
         return name;
      }

      /// <summary>
      /// A null list allows any value. Otherwise the value must equal one of the comma-separated
      /// options, ignoring case. With "Basic,OAuth", the value "oauth" passes and "Token" throws.
      /// </summary>
      protected internal static void ValidateAllowedValues(string name,string value,string allowedValues)
      {
         if (!string.ReferenceEquals(allowedValues, null))
         {
            bool valid;
            valid = false;
            string[] options = StringUtil.Split(allowedValues, ",");
            int index;
            for (index = 0;index < options.Length;index++)
            {
               string option;
               option = options[index];
               valid = valid || StringUtil.EqualsIgnoreCase(option, value);
            }
            if (!valid)
            {
               throw global::ConnectorException.Create("500", "The specified value: [{0}] is not valid for property: [{1}].", new string[] { value, name });
            }
         }
      }

      /// <summary>
      /// OAuth2 by default, so WriteAuthSettings fills the OAuth2 endpoints unless a subclass
      /// assigns another kind.
      /// </summary>
      protected internal AuthenticatedConnectorBase.AuthTypeKind AuthType = AuthenticatedConnectorBase.AuthTypeKind.OAuth2;
      protected internal string ServerUrl = null;
      protected internal string UserName = null;
      protected internal bool UseCallback = false;
      protected internal string CallbackUrl = AuthDefaults.DefaultCallbackUrl;
   }
}

/*
 * Base for connectors that configure OAuth or single sign-on on an item. Execute binds the
 * context, connection and item, then writes the OAuth attributes for the current AuthMode. In
 * SingleSignOn mode it also copies SSO settings, and it ends with the OnAfterConfigure hook. The
 * CheckProperty overloads all funnel into ApplyProperty, which copies one connection property onto
 * the item after trimming and validation. Subclasses can override each step.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector {
  internal abstract partial class OAuthConnectorBase : ConnectorBase {
    protected internal string AuthorizeUrl;
    protected internal string RequestTokenUrl;
    protected internal string AccessTokenUrl;
    protected internal string Scope;
    protected internal IDataConnection Connection;
    protected internal RSBItem Item;
    /// <summary>
    /// Defaults to OAuth2, so ApplyAttributes builds an OAuth2 request unless a subclass changes
    /// the mode first.
    /// </summary>
    protected internal AuthMode2 AuthMode = AuthMode2.OAuth2;
    protected internal string ClientId = null;
    protected internal string ClientSecret = null;
    protected internal bool UseCallback = false;
    /// <summary>
    /// Starts as the builder's default callback URL; ApplyAttributes passes it for both OAuth
    /// versions.
    /// </summary>
    protected internal string RedirectUri = OAuthRequestBuilder.DefaultCallbackUrl;

    /// <summary>
    /// Bind must come first because ApplyAttributes, LoadSsoProperties and every property check
    /// read Connection and Item, which are null until then.
    /// </summary>
    public virtual void Execute(RSBContext context, IDataConnection connection, RSBItem item) {
      Bind(context, connection, item);
      this.ApplyAttributes();
      if (this.AuthMode == AuthMode2.SingleSignOn) {
        LoadSsoProperties();
      }
      this.OnAfterConfigure();
    }

    public virtual void Bind(RSBContext context, IDataConnection connection, RSBItem item) {
      Connection = connection;
      Item = item;
      TableLookup.b(item, connection);
    }

    /// <summary>
    /// The callback flag is always written. OAuth2 adds the token and authorize URLs. OAuth1 also
    /// adds the request-token URL and scope. Any other mode writes nothing more here.
    /// </summary>
    public virtual void ApplyAttributes() {
      Item.SetAttr("useEvdeFenCallback", StringUtil.Yz(UseCallback));
      if (this.AuthMode == AuthMode2.OAuth2) {
        OAuthRequestBuilder.BuildOAuthV2RequestWithRedirect(Connection, Item, ClientId, ClientSecret, RedirectUri);
        Item.SetAttr("access_token_url", AccessTokenUrl);
        Item.SetAttr("authorize_url", AuthorizeUrl);
      } else if (this.AuthMode == AuthMode2.OAuth1) {
        OAuthRequestBuilder.BuildOAuthV1Request(Connection, Item, ClientId, ClientSecret, RedirectUri);
        Item.SetAttr("authorize_url", AuthorizeUrl);
        Item.SetAttr("request_token_url", this.RequestTokenUrl);
        Item.SetAttr("access_token_url", AccessTokenUrl);
        Item.SetAttr("scope", Scope);
      }
    }

    /// <summary>
    /// Each CheckProperty copies an SSO setting onto the item when the connection has it.
    /// SSOProperties is then split into key/value pairs, and each pair becomes an item attribute.
    /// Any exception in that step is swallowed, so a missing or unparsable value leaves the item as
    /// it was.
    /// </summary>
    public virtual void LoadSsoProperties() {
      this.CheckProperty("usesso");
      this.CheckProperty("SSOProvider");
      this.CheckProperty("SSOLoginUrl");
      this.CheckProperty("SSOUser");
      this.CheckProperty("SSOPassword");
      try {
        HeaderMap properties = TableLookup.g(Connection.GetConnectionProperty("SSOProperties"));
        KeyEnumerator keys = properties.s();
        while (keys.mi()) {
          string key = (string)keys.mB();
          string value = (string)properties.w(key);
          Item.SetAttr(key, value);
        }
      } catch (Exception) {
      }
    }

    public virtual void OnAfterConfigure() {
    }

    /// <summary>
    /// Every overload below ends in ApplyProperty with preferItem true. Unless given, the defaults
    /// are not required, no allowed-value list, no slash trimming and no default value.
    /// </summary>
    protected internal bool CheckProperty(string name) {
      return this.CheckPropertyRequired(name, false);
    }

    protected internal bool CheckPropertyValue(string name, string allowedValues) {
      return this.CheckPropertyWithValue(name, false, allowedValues);
    }

    protected internal bool CheckPropertyRequired(string name, bool required) {
      return this.CheckPropertyOptional(name, required, (string)null, false);
    }

    protected internal bool CheckPropertyWithValue(string name, bool required, string allowedValues) {
      return this.CheckPropertyOptional(name, required, allowedValues, false);
    }

    protected internal bool CheckPropertyOptional(string name, bool required, string allowedValues, bool trimSlash) {
      return this.CheckPropertyFull(name, required, allowedValues, trimSlash, null);
    }

    protected internal bool CheckPropertyFull(string name, bool required, string allowedValues, bool trimSlash, string defaultValue) {
      return ApplyProperty(name, required, allowedValues, trimSlash, defaultValue, true);
    }

    /// <summary>
    /// The item's own attribute can override only when the connection property is non-empty;
    /// otherwise the item value is ignored. For example, with trimSlash true, a connection value
    /// ending in "site/" is written as "site" under MapAttributeName(name). If the connection
    /// property is empty, a required property with no default throws a 500 error. Otherwise the
    /// default is written, or false is returned to show nothing was set.
    /// </summary>
    protected internal virtual bool ApplyProperty(string name, bool required, string allowedValues, bool trimSlash, string defaultValue, bool preferItem) {
      bool applied = true;
      if (!StringUtil.IsNullOrEmpty(Connection.GetConnectionProperty(name))) {
        string value = preferItem && !StringUtil.IsNullOrEmpty(Item.GetAttr(name)) ? Item.GetAttr(name) : Connection.GetConnectionProperty(name);
        value = NormalizeUrl(value, trimSlash);
        ValidateAllowedValue(name, value, allowedValues);
        Item.SetAttr(this.MapAttributeName(name), value);
      } else {
        if (required && StringUtil.IsNullOrEmpty(defaultValue)) {
          throw ExceptionBuilder.s("500", "{0} connection property is required.", new string[] { name });
        }
        if (!StringUtil.IsNullOrEmpty(defaultValue)) {
          Item.SetAttr(this.MapAttributeName(name), defaultValue);
        } else {
          applied = false;
        }
      }
      return applied;
    }

    /// <summary>
    /// Removes at most one trailing slash: "a//" becomes "a/".
    /// </summary>
    protected internal virtual string NormalizeUrl(string value, bool trimSlash) {
      if (!trimSlash) {
        return value;
      }
      if (value.EndsWith("/")) {
        return value.Substring(0, value.Length - 1);
      }
      return value;
    }

    /// <summary>
    /// An override point for renaming the attribute that ApplyProperty writes; the base keeps the
    /// property name unchanged.
    /// </summary>
    protected internal virtual string MapAttributeName(string name) {
      return name;
    }

    /// <summary>
    /// allowedValues is a comma-separated list matched without regard to case. For example,
    /// "NONE,BASIC" accepts "basic" and rejects "ntlm" with a 500 error. A null list skips the
    /// check.
    /// </summary>
    protected internal static void ValidateAllowedValue(string name, string value, string allowedValues) {
      if (allowedValues != null) {
        bool valid = false;
        string[] values = StringUtil.Split(allowedValues, ",");
        for (int i = 0; i < values.Length; i++) {
          valid = valid || StringUtil.EqualsIgnoreCase(values[i], value);
        }
        if (!valid) {
          throw ExceptionBuilder.s("500", "The specified value: [{0}] is not valid for property: [{1}].", new string[] { value, name });
        }
      }
    }
  }
}

/*
 * Derives the Azure AD or ADFS authorization, token and refresh endpoints for one token request
 * and adds Azure-specific parameters on top of the generic OAuth setup. The constructor rebuilds
 * the static URL template tables for the request's AzureEnvironment and fills endpoints for the
 * default "common" tenant. LoadConnectionSettings then reads the tenant and ADFS host from the
 * connection and recomputes the endpoints before the base class applies any explicit URL
 * properties. ApplyTokenSettings adds a resource or scope, calls the base, and settles the grant
 * type. Because the template arrays are static, each construction replaces them for all instances.
 */
using System;
using System.Data.Common;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Windows.Forms;
using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector {
  /// <summary>
  /// Provides common functionality used for OAuth
  /// </summary>
  internal class AzureOAuthConfiguration : OAuthConfiguration {
    /// <summary>
    /// Each endpoint template table is indexed 0 for the v1 endpoint, 1 for v2 and 2 for an ADFS
    /// host, and {0} takes the tenant or host; the admin-consent table has only the first two
    /// entries.
    /// </summary>
    public static string[] AuthorizeUrls = new string[] { "https://login.microsoftonline.com/{0}/oauth2/authorize", "https://login.microsoftonline.com/{0}/oauth2/v2.0/authorize", "{0}/adfs/oauth2/authorize" };
    public static string[] TokenUrls = new string[] { "https://login.microsoftonline.com/{0}/oauth2/token", "https://login.microsoftonline.com/{0}/oauth2/v2.0/token", "{0}/adfs/oauth2/token" };
    public static string[] RefreshTokenUrls = new string[] { "https://login.microsoftonline.com/{0}/oauth2/token", "https://login.microsoftonline.com/{0}/oauth2/v2.0/token", "{0}/adfs/oauth2/token" };
    public static string[] AdminConsentUrls = new string[] { "https://login.microsoftonline.com/{0}/adminconsent", "https://login.microsoftonline.com/{0}/v2.0/adminconsent" };
    public string ServerHost = null;
    public string Resource = null;
    public string Tenant = "common";
    public string Scope = null;
    /// <summary>
    /// When true, UpdateEndpoints takes the authorize URL from AdminConsentUrls and
    /// ApplyTokenSettings forces the CODE grant.
    /// </summary>
    private bool useAdminConsent = false;
    public static string AdfsServerSetting = "ADFSServer";
    public static string ApiVersionSetting = "ApiVersion";
    public static string IncludeNavigationSetting = "IncludeNavigationProperties";
    public static string OrganizationUrlSetting = "OrganizationUrl";
    public static string AzureTenantSetting = "AzureTenant";
    public static string TenantSetting = "Tenant";
    public static string LocalRedirectUri = "http://localhost:33333";
    private string endpointVersion;
    private string authScheme;

    public AzureOAuthConfiguration(string resource, RSBItem input) {
      // Read before UpdateEndpoints runs, since it chooses between the v1 and v2 template columns.
      endpointVersion = input.GetAttr("oauthendpointversion");
      base.OAuthVersion = "2.0";
      string environment = StringUtil.IfEmpty(input.GetAttr("AzureEnvironment"), "GLOBAL");
      AuthorizeUrls = new string[] {
        UrlBuilder.BuildAuthorizeUrl(environment, "{0}", 1),
        UrlBuilder.BuildAuthorizeUrl(environment, "{0}", 2),
        "{0}/adfs/oauth2/authorize"
      };
      TokenUrls = new string[] {
        UrlBuilder.BuildTokenUrl(environment, "{0}", 1),
        UrlBuilder.BuildTokenUrl(environment, "{0}", 2),
        "{0}/adfs/oauth2/token"
      };
      RefreshTokenUrls = new string[] {
        UrlBuilder.BuildTokenUrl(environment, "{0}", 1),
        UrlBuilder.BuildTokenUrl(environment, "{0}", 2),
        "{0}/adfs/oauth2/token"
      };
      AdminConsentUrls = new string[] {
        UrlBuilder.BuildAdminConsentUrl(environment, "{0}", 1),
        UrlBuilder.BuildAdminConsentUrl(environment, "{0}", 2)
      };
      // Runs while Tenant is still "common" and ServerHost is null; LoadConnectionSettings
      // recomputes once the real tenant or ADFS host is known.
      UpdateEndpoints();
      AppendErrorPaths(input);
      // A 2.0 endpoint uses the scope attribute and any other version uses the resource passed in,
      // so only one of Scope and Resource is set here.
      if (StringUtil.EqualsIgnoreCase(endpointVersion, "2.0")) {
        this.Scope = input.GetAttr("scope");
      }
      else {
        Resource = resource;
      }
    }
    
    public static void AppendErrorPaths(RSBItem item) {
      item.AppendAttr("errormessagepath", "/json/error_description");
      item.AppendAttr("errorcodepath", "/json/error_codes");
    }

    protected internal override void LoadConnectionSettings(RSBContext context, RSBItem input)
    {
      IDataConnection connection = (IDataConnection) context.GetObject("connection");
      authScheme = connection.GetConnectionProperty("authscheme");
      // A connection-level AzureADResource replaces the resource given to the constructor.
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("AzureADResource")))
      {
        Resource = connection.GetConnectionProperty("AzureADResource");
      }
      // Tenant precedence is connection Tenant, then input Tenant, then connection AzureTenant,
      // then input AzureTenant; if none is set the value stays "common".
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty(AzureOAuthConfiguration.TenantSetting)))
      {
        this.Tenant = connection.GetConnectionProperty(AzureOAuthConfiguration.TenantSetting);
      }
      else if (!StringUtil.IsNullOrEmpty(input.GetAttr(AzureOAuthConfiguration.TenantSetting)))
      {
        this.Tenant = input.GetAttr(AzureOAuthConfiguration.TenantSetting);
      }
      else if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty(AzureOAuthConfiguration.AzureTenantSetting)))
      {
        this.Tenant = connection.GetConnectionProperty(AzureOAuthConfiguration.AzureTenantSetting);
      }
      else if (!StringUtil.IsNullOrEmpty(input.GetAttr(AzureOAuthConfiguration.AzureTenantSetting)))
      {
        this.Tenant = input.GetAttr(AzureOAuthConfiguration.AzureTenantSetting);
      }
      if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty(AzureOAuthConfiguration.AdfsServerSetting)))
      {
        ServerHost = StringUtil.JG(connection.GetConnectionProperty(AzureOAuthConfiguration.AdfsServerSetting), true);
      }
      // Endpoints are recomputed before the base call so that base.LoadConnectionSettings can
      // still replace them with explicit OAuth URL properties.
      if (!StringUtil.IsNullOrEmpty(this.Tenant))
      {
        UpdateEndpoints();
      }

      base.LoadConnectionSettings(context, input);
    }

    protected internal override void ApplyTokenSettings(RSBContext context, RSBItem input)
    {
      // True only when GrantType is still null and the input carries a granttype; a grant type
      // that is already set is kept.
      if (!(GrantType != null || StringUtil.IsNullOrEmpty(input.GetAttr("granttype"))))
      {
        GrantType = input.GetAttr("granttype");
      }
      // Resource takes precedence over scope, and scope is not sent for the PASSWORD grant.
      if (!StringUtil.IsNullOrEmpty(Resource))
      {
        input.SetAttr("oauthparam:resource", Resource);
        input.SetAttr("param:resource", Resource);
      }
      else if (!StringUtil.IsNullOrEmpty(this.Scope) && !StringUtil.EqualsIgnoreCase(GrantType, "PASSWORD"))
      {
        input.SetAttr("oauthparam:scope", this.Scope);
        input.SetAttr("param:scope", this.Scope);
      }

      // Captured before the base call and before authscheme on the input is reset to NONE below.
      string scheme = StringUtil.IfEmpty(input.GetAttr("authscheme"), authScheme);
 
      base.ApplyTokenSettings(context, input);
      // Set after the base call has built the request, for the AzureADOpenID scheme only.
      if (StringUtil.EqualsIgnoreCase(scheme, "AzureADOpenID")){
        input.SetAttr("oauth_use_jwt", "false");
      }

      input.SetAttr("authscheme", "NONE");
      
      if (GrantType != null && StringUtil.EqualsIgnoreCase(GrantType, "CLIENT"))
      {
        if (StringUtil.EqualsIgnoreCase(endpointVersion, "2.0"))
        {
          if (!(StringUtil.IsNullOrEmpty(this.Scope) || this.Scope.Contains("/.default") || !(this.Scope.IndexOf("https://") > -1))) {
            string[] scopes = StringUtil.wF(this.Scope, true, ' ');
            for (int i = 0; i < scopes.Length; i++) {
              if (scopes[i].IndexOf("https://") == 0) {
                string defaultScope = "https://" + StringUtil.Yg(scopes[i]) + "/.default";
                input.SetAttr("oauthparam:scope", defaultScope);
                input.SetAttr("param:scope", defaultScope);
                break;
              }
            }
          }
          input.SetAttr("other_options", " ");
        }
        // Case-sensitive comparison with the default tenant: the client credential grant cannot
        // use "common", so a tenant must have been found by LoadConnectionSettings.
        if (this.Tenant.Equals("common"))
        {
          throw new RSBException("500", "When the client credential grant type, the Tenant must be specified!");
        }
      }

      // The azureServicePrincipal scheme forces the client credential grant regardless of the
      // choices above; otherwise a grant type that is still unset falls back to CODE.
      if (StringUtil.EqualsIgnoreCase(authScheme, "azureServicePrincipal"))
      {
        GrantType = "CLIENT";
        input.SetAttr("other_options", " ");
        input.SetAttr("grant_type", "client");
      }
      else if (GrantType == null || useAdminConsent)
      {
        GrantType = "CODE";        
      }
    }

    private void UpdateEndpoints()
    {
      int index = (StringUtil.EqualsIgnoreCase(endpointVersion, "2.0")) ? 1 : 0;
      if (!StringUtil.IsNullOrEmpty(ServerHost))
      {
        index = 2;
        if (!(ServerHost.ToLower().StartsWith("http:") || ServerHost.ToLower().StartsWith("https:")))
        {
          ServerHost = "https://" + ServerHost;
        }
        this.AuthorizationUrl = StringUtil.Format(AuthorizeUrls[index], ServerHost);
        this.AccessTokenUrl = StringUtil.Format(TokenUrls[index], ServerHost);
        this.RefreshTokenUrl = StringUtil.Format(RefreshTokenUrls[index], ServerHost);
      }
      else
      {
        this.AuthorizationUrl = StringUtil.Format((!useAdminConsent) ? AuthorizeUrls[index] : AdminConsentUrls[index], this.Tenant);
        this.AccessTokenUrl = StringUtil.Format(TokenUrls[index], this.Tenant);
        this.RefreshTokenUrl = StringUtil.Format(RefreshTokenUrls[index], this.Tenant);
      }
    }
  }
}

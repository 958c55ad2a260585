/*
 * Builds authenticated HTTP requests for the Dropbox API v2 and resolves the team namespace ID
 * used to address team folders. CreateRequest adds the bearer token, a download limit and URL or a
 * JSON content type, and the JSON error paths. When IncludeTeamResources is set, it also adds a
 * path-root header whose ID comes from GetTeamNamespaceId. That ID is cached on the connection
 * object, so later requests reuse it instead of querying the account.
 */
using System.IO;
using RSSBus;

namespace SharePointConnector
{
  internal sealed class DropboxRequests
  {
    private DropboxRequests()
    {
    }

    public static HttpRequestConfig CreateRequest(ConnectionSettings settings, bool download)
    {
      HttpRequestConfig httpRequestConfig = new HttpRequestConfig(settings.GetItem());
      string token = settings.GetAttribute("token");
      // Only null is rejected; an empty token still produces a request.
      if (token == null)
        throw new RSBException("500", "You must provide the OAuth access token. Refer to the help documentation to obtain the access token.");
      httpRequestConfig.SetAuthentication("Bearer " + token);
      if (download)
      {
        // Download requests get a transfer limit of 10000000 and the content endpoint. Other
        // callers set their own URL after this returns.
        httpRequestConfig.SetTransferDataLimit(10000000);
        httpRequestConfig.SetUrl("https://content.dropboxapi.com/2/files/download");
      }
      else
      {
        httpRequestConfig.SetContentType("application/json");
      }
      StringMap<string, string[]> dictionary = new StringMap<string, string[]>();
      // For failed JSON responses, the error code is read from either tag path and the message
      // from error_summary.
      dictionary.Wu("errorcodepath", new string[2]{ "/json/error/.tag", "/json/error/path/.tag" });
      dictionary.Wu("errormessagepath", new string[1]
      {
        "/json/error_summary"
      });
      httpRequestConfig.ApplyRetryRulesFromMap(dictionary);
      // The header pins paths to the team root namespace, which may trigger the account lookup in
      // GetTeamNamespaceId.
      if (StringUtil.ToBool(settings.GetAttribute("IncludeTeamResources"), false))
        httpRequestConfig.AddHeader("Dropbox-API-Path-Root", "{\".tag\": \"namespace_id\", \"namespace_id\": \"" + DropboxRequests.GetTeamNamespaceId(settings) + "\"}");
      return httpRequestConfig;
    }

    public static string GetTeamNamespaceId(ConnectionSettings settings)
    {
      RSBContext context = settings.GetContext();
      ConnectionInfo connection = (ConnectionInfo) context.GetObject("connection");
      // The connection's table caches the namespace ID under TeamNamespaceID.
      string str = (string) TableLookup.LP(connection.sC(), "TeamNamespaceID");
      // The lookup runs only when nothing is cached and a token exists. Otherwise the cached
      // value, possibly null or empty, is returned.
      if (StringUtil.IsNullOrEmpty(str) && !StringUtil.IsNullOrEmpty(settings.GetAttribute("token")))
      {
        HttpRequestConfig context1 = new HttpRequestConfig(settings.GetItem());
        context1.SetUrl("https://api.dropboxapi.com/2/users/get_current_account");
        context1.SetAuthentication("Bearer " + settings.GetAttribute("token"));
        // The POST carries no body, so the content type is cleared.
        context1.SetContentType("");
        string content = new HttpClient().v(new HttpExecution(context1), "POST");
        JsonReaderWrapper reader = new JsonReaderWrapper();
        reader.SetTrackComments(true);
        reader.SetKeyName(content);
        reader.MoveNext();
        reader.SetInput("/json/root_info/root_namespace_id");
        str = StringUtil.Jv(reader.GetStringContent(), true);
        if (StringUtil.IsNullOrEmpty(str))
          throw new RSBException("500", "Unable to obtain team namespace id!");
        // Stored so later calls on the same connection skip the HTTP request.
        TableLookup.y(connection.sC(), "TeamNamespaceID", (object) str);
      }
      return str;
    }
  }
}

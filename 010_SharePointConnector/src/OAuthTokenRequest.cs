/*
 * Obtains a token through SamlTokenOperation and returns it wrapped as a SAML response.
 * ExecuteTokenRequest records the connection and calls the operation with this object as the
 * callback. FireItem then captures the access token, refresh token and expiry from the result,
 * wrapping the access token before storing it. FireItem depends on ExecuteTokenRequest having set
 * the connection first.
 */
using System;
using System.Data.Common;
using System.Xml.Serialization;

using RSSBus;
using EvdeFen.Sql;

namespace SharePointConnector {
  internal class OAuthTokenRequest : AuthenticatorBase, RSBCallback {
    private string accessToken;
    private string refreshToken;
    private string expiresIn;
    private RSBItem requestItem = null;
    private IDataConnection connection = null;

    public string ExecuteTokenRequest(RSBContext context) {
      connection = (IDataConnection) context.GetObject("connection");

      // When no request item is set, the context's input item is used.
      context.Call(new SamlTokenOperation(), requestItem!=null?requestItem:context.GetInputItem(), this);

      return accessToken;
    }

    public void FireItem(RSBItem item)
    {
      // Grab the assertion
      accessToken = WrapAssertion(item.GetAttr("oauthaccesstoken"));
      refreshToken = item.GetAttr("oauthrefreshtoken");
      expiresIn = item.GetAttr("expiresin");
    }

    public string GetRefreshToken() {
      return refreshToken;
    }

    public string GetExpiresIn() {
      return expiresIn;
    }

    /// <summary>
    /// Parses the token, after StringUtil.Bi, and copies its Issuer, the Recipient of
    /// SubjectConfirmationData and the IssueInstant into a samlp:Response with Success status that
    /// encloses the assertion. Returns that response passed through StringUtil.BC.
    /// </summary>
    private string WrapAssertion(string token) {

      string assertion = StringUtil.Bi(token);

      XmlReaderWrapper reader = new XmlReaderWrapper();
      reader.SetNamespaceAware(true);
      reader.SelectPath(assertion);

      reader.SetPath("/Assertion/Issuer");
      string issuerUrl = reader.CurrentText();

      reader.SetPath("/Assertion/Subject/SubjectConfirmation/SubjectConfirmationData");
      string recipientUrl = FindAttribute(reader, "Recipient");

      reader.SetPath("/Assertion");
      string issueInstant = FindAttribute(reader, "IssueInstant");

      // With HTTPTestFile set, the response ID is fixed at _guid so the output is repeatable.
      bool isTest = !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("HTTPTestFile"));
      string uuid = isTest ? "guid" :StringUtil.U();

      string newAssertion =
          "<samlp:Response ID=\"_" + uuid + "\" Version=\"2.0\" " +
          "IssueInstant=\"" + issueInstant + "\" " +
          "Destination=\"" + recipientUrl + "\" " +
          "xmlns:samlp=\"urn:oasis:names:tc:SAML:2.0:protocol\">" +
            "<Issuer xmlns=\"urn:oasis:names:tc:SAML:2.0:assertion\">" +
              issuerUrl +
            "</Issuer>" +
            "<samlp:Status>" +
              "<samlp:StatusCode "+
                "Value=\"urn:oasis:names:tc:SAML:2.0:status:Success\"/>"+
            "</samlp:Status>" +
            assertion +
          "</samlp:Response>";

      string encoded = StringUtil.BC(newAssertion);
      return encoded;
    }

    /// <summary>
    /// Returns the value at the first index whose prefix matches name, ignoring case, or an empty
    /// string when nothing matches.
    /// </summary>
    private static string FindAttribute(XmlReaderWrapper reader, string name) {
      for (int i = 0; i < reader.NamespaceCount(); i++)
        if (StringUtil.EqualsIgnoreCase(name, reader.NamespacePrefix(i)))
          return reader.ResultText(i);
      return "";
    }

    private sealed class SamlTokenOperation : OAuthOperationBase {
      public override void Exec(RSBContext context) {
        RunAuthentication(context, new SamlRequestBuilder());
      }
    }
  }
}

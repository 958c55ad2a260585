/*
 * Queries a taxonomy SOAP service under a site URL and turns the returned terms into output rows.
 * Exec builds the endpoint and an HTTP POST with a SOAP 1.2 body. When termid is empty it asks for
 * term sets (GetTermSets); otherwise it asks for the child terms of that term
 * (GetChildTermsInTerm). Each result element of the reply carries an embedded XML document, which
 * is parsed again, and its nodes are flattened into rows by WriteTerms. IsTermSetRequest is
 * checked both when building the request and when choosing the reply paths, so both follow the
 * same termid input.
 */
using System;
using RSSBus;

namespace SharePointConnector {
  class GetTermSetsOperation : RSSBus.RSBOperation {
    public string Info() {
      return "";
    }

    public void Exec(RSSBus.RSBContext context) {
      SharePointConnectionBuilder.RequireInput("siteurl", context);
      string siteurl = context.GetInput("siteurl");
      // A slash is added only when missing, so both site and site/ end up as
      // site/_vti_bin/taxonomyclientservice.asmx.
      if (!siteurl.EndsWith("/")) {
        siteurl += "/";
      }
      siteurl += "_vti_bin/taxonomyclientservice.asmx";
      string termSetId = context.GetInput("termSetId");
      string termStoreId = context.GetInput("termStoreId");
      // When these inputs are empty, lcid defaults to 1033 and version to 1; termSetId,
      // termStoreId and termid are optional.
      string lcid = SharePointConnectionBuilder.GetInputOrDefault("lcid", context, "1033");
      string dateTime = SharePointConnectionBuilder.GetInputOrDefault("dateTime", context, "1900-01-01T00:00:00");
      string version = SharePointConnectionBuilder.GetInputOrDefault("version", context, "1");
      string termid = context.GetInput("termid");
      string cookies = context.GetInput("cookies");
      HttpRequestConfig httpRequest = new HttpRequestConfig(context.GetInputItem());
      httpRequest.SetUrl(siteurl);
      // The cookies input is treated as name=value: the position of the first equals sign is
      // passed to StringSlicer.F as the end of the name and, plus one, to StringSlicer.P as the
      // start of the value.
      if (!StringUtil.IsNullOrEmpty(cookies)) {
        string cookieName = StringSlicer.F(cookies, 0, cookies.IndexOf("="));
        string cookieValue = StringSlicer.P(cookies, (cookies.IndexOf("=") + 1));
        httpRequest.AddCookie(cookieName, cookieValue);
      }
      httpRequest.SetContentType("application/soap+xml");
      HttpExecution httpData = new HttpExecution(httpRequest);
      HttpCommandRunner httpContext = new HttpCommandRunner();
      if (IsTermSetRequest(context)) {
        httpData.v(BuildGetTermSetsEnvelope(termStoreId, termSetId, lcid, dateTime, version));
      } else {
        httpData.v(BuildGetChildTermsEnvelope(termStoreId, termSetId, lcid, termid));
      }
      string response = null;
      // Failures while sending are rethrown as AzureConfigException.
      try {
        response = httpContext.Send(httpData, "POST");
      } catch(System.Exception ex) {
        if (!StringUtil.IsNullOrEmpty(response)) {
          throw new AzureConfigException(response);
        }
        throw new AzureConfigException(ex);
      }
      // An empty reply ends the operation with no rows.
      if (StringUtil.IsNullOrEmpty(response))
        return;
      XmlResponse gUtils = new XmlResponse(context, response);
      if (IsTermSetRequest(context)) {
        // For term sets, the result and the server time-stamp element are read separately. An
        // empty one is skipped, and a non-empty one is parsed as its own XML document and written
        // as rows.
        string soapResponse = StringUtil.BY(gUtils.t("/soap:Envelope/soap:Body/GetTermSetsResponse/GetTermSetsResult"));
        string timestampResponse = StringUtil.BY(gUtils.t("/soap:Envelope/soap:Body/GetTermSetsResponse/serverTermSetTimeStampXml"));
        if (!StringUtil.IsNullOrEmpty(soapResponse)) {
          gUtils = new XmlResponse(context, soapResponse);
          gUtils.b("DefaultOutputAll=true");
          ItemList termStores = gUtils.O("/Container/TermStore/T");
          WriteTerms(context, termStores);
        }
        if (!StringUtil.IsNullOrEmpty(timestampResponse)) {
          gUtils = new XmlResponse(context, timestampResponse);
          gUtils.b("DefaultOutputAll=true");
          // The time-stamp document's /Container/Node entries go through the same WriteTerms
          // mapping as the term sets, so they appear as further rows of the same output.
          ItemList termSetIds = gUtils.O("/Container/Node");
          WriteTerms(context, termSetIds);
        }
      } else {
        string soapResponse = StringUtil.BY(gUtils.t("/soap:Envelope/soap:Body/GetChildTermsInTermResponse/GetChildTermsInTermResult"));
        if (!StringUtil.IsNullOrEmpty(soapResponse)) {
          gUtils = new XmlResponse(context, soapResponse);
          gUtils.b("DefaultOutputAll=true");
          // Child-term replies are read from /TermStore/T directly, without the /Container wrapper
          // used for term sets.
          ItemList terms = gUtils.O("/TermStore/T");
          WriteTerms(context, terms);
       }
      }
    }

    private bool IsTermSetRequest(RSSBus.RSBContext context) {
      return StringUtil.IsNullOrEmpty(context.GetInput("termid"));
    }

    /// <summary>
    /// Each parameter is placed inside its wrapper element, after passing through StringUtil.Bo,
    /// only when non-empty. An empty value leaves the wrapper with nothing inside; for example, no
    /// storeId gives an empty sharedServiceIds element.
    /// </summary>
    private string BuildGetTermSetsEnvelope(string storeId, string termSetId, string lcid, string dateTime, string version) {
      PathBuilder sb = new PathBuilder();
      sb.mA("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
      sb.mA("<soap12:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap12=\"http://www.w3.org/2003/05/soap-envelope\">");
      sb.mA("<soap12:Body>");
      sb.mA("<GetTermSets xmlns=\"http://schemas.microsoft.com/sharepoint/taxonomy/soap/\">");
      sb.mA("<sharedServiceIds>");
      if (!StringUtil.IsNullOrEmpty(storeId)) {
        sb.mA(StringUtil.Bo("<sspIds><sspId>" + storeId + "</sspId></sspIds>"));
      }
      sb.mA("</sharedServiceIds>");
      sb.mA("<termSetIds>");
      if (!StringUtil.IsNullOrEmpty(termSetId)) {     
        sb.mA(StringUtil.Bo("<termSetIds><termSetId>" + termSetId + "</termSetId></termSetIds>"));
      }
      sb.mA("</termSetIds>");
      sb.mA("<lcid>");
      if (!StringUtil.IsNullOrEmpty(lcid)) {
        sb.mA(StringUtil.Bo(lcid));
      }
      sb.mA("</lcid>");
      sb.mA("<clientTimeStamps>");
      if (!StringUtil.IsNullOrEmpty(dateTime)) {
        sb.mA(StringUtil.Bo("<dateTimes><dateTime>" + dateTime + "</dateTime></dateTimes>"));
      }
      sb.mA("</clientTimeStamps>");
      sb.mA("<clientVersions>");
      if (!StringUtil.IsNullOrEmpty(version)) {
        sb.mA(StringUtil.Bo("<versions><version>" + version + "</version></versions>"));
      }
      sb.mA("</clientVersions>");
      sb.mA("</GetTermSets></soap12:Body></soap12:Envelope>");
      string soapEnvelope = sb.ToString();
      return soapEnvelope;
    }

    /// <summary>
    /// Same rule as the term-set envelope: each value passes through StringUtil.Bo and is written
    /// inside its element only when non-empty, while the element pair itself is always present.
    /// </summary>
    private string BuildGetChildTermsEnvelope(string storeId, string termSetId, string lcid, string termId) {
      PathBuilder sb = new PathBuilder();
      sb.mA("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
      sb.mA("<soap12:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap12=\"http://www.w3.org/2003/05/soap-envelope\">");
      sb.mA("<soap12:Body>");
      sb.mA("<GetChildTermsInTerm xmlns=\"http://schemas.microsoft.com/sharepoint/taxonomy/soap/\">");
      sb.mA("<sspId>");
      if (!StringUtil.IsNullOrEmpty(storeId)) {
        sb.mA(StringUtil.Bo(storeId));
      }
      sb.mA("</sspId>");
      sb.mA("<termSetId>");
      if (!StringUtil.IsNullOrEmpty(termSetId)) {
        sb.mA(StringUtil.Bo(termSetId));
      }
      sb.mA("</termSetId>");
      sb.mA("<lcid>");
      if (!StringUtil.IsNullOrEmpty(lcid)) {
        sb.mA(StringUtil.Bo(lcid));
      }
      sb.mA("</lcid>");
      sb.mA("<termId>");
      if (!StringUtil.IsNullOrEmpty(termId)) {
        sb.mA(StringUtil.Bo(termId));
      }
      sb.mA("</termId>");
      sb.mA("</GetChildTermsInTerm></soap12:Body></soap12:Envelope>");
      string soapEnvelope = sb.ToString();
      return soapEnvelope;
    }

    /// <summary>
    /// Writes one row per node in items. Each key of a node is tested against the names below, and
    /// the first test that passes picks the output name. Several sources share an output:
    /// nameInRequestedLang, displayName and localName all set nameinrequestedlang;
    /// isTaggingAvailable and isAvailableForTagging set istaggingavailable; termSetID and termSetId
    /// set termsetid. Keys that match none are written under their own name.
    /// </summary>
    private void WriteTerms(RSSBus.RSBContext context, ItemList items) {
      int i = 0;
      for (;i < items.mB();i++) {
        HeaderMap row = (HeaderMap) items.F(i);
        KeyEnumerator keys = row.s();
        while (keys.mi()) {
          object key = keys.mB();
          string fieldName = key.ToString();
          object val = row.w(key);
          // Because this is an else-if chain, a key that passes more than one test takes the
          // earliest output name, so reordering these branches changes which output a key lands
          // in.
          if (StringSlicer.b(fieldName, "id")) {
            context.SetOutput("id", val.ToString());
          } else if (StringSlicer.b(fieldName, "nameInRequestedLang")) {
            context.SetOutput("nameinrequestedlang", val.ToString());
          } else if (StringSlicer.b(fieldName, "displayName")) {
            context.SetOutput("nameinrequestedlang", val.ToString());
          } else if (StringSlicer.b(fieldName, "isOpen")) {
            context.SetOutput("isopen", val.ToString());
          } else if (StringSlicer.b(fieldName, "isTaggingAvailable")) {
            context.SetOutput("istaggingavailable", val.ToString());
          } else if (StringSlicer.b(fieldName, "isDeprecated")) {
            context.SetOutput("deprecated", val.ToString());
          } else if (StringSlicer.b(fieldName, "internalId")) {
            context.SetOutput("internalid", val.ToString());
          } else if (StringSlicer.b(fieldName, "contact")) {
            context.SetOutput("termsetcontact", val.ToString());
          } else if (StringSlicer.b(fieldName, "wssidList")) {
            context.SetOutput("wssidlist", val.ToString());
          } else if (StringSlicer.b(fieldName, "containerDescription")) {
            context.SetOutput("containerdesc", val.ToString());
          } else if (StringSlicer.b(fieldName, "singleTermLabelDescription")) {
            context.SetOutput("singletermlabeldesc", val.ToString());
          } else if (StringSlicer.b(fieldName, "isDefaultLabel")) {
            context.SetOutput("isdefaultlabel", val.ToString());
          } else if (StringSlicer.b(fieldName, "value")) {
            context.SetOutput("termlabelvalue", val.ToString());
          } else if (StringSlicer.b(fieldName, "belongsTo")) {
            context.SetOutput("belongsto", val.ToString());
          } else if (StringSlicer.b(fieldName, "localName")) {
            context.SetOutput("nameinrequestedlang", val.ToString());
          } else if (StringSlicer.b(fieldName, "isAvailableForTagging")) {
            context.SetOutput("istaggingavailable", val.ToString());
          } else if (StringSlicer.b(fieldName, "termSetID")) {
            context.SetOutput("termsetid", val.ToString());
          } else if (StringSlicer.b(fieldName, "pertainingToTerm")) {
            context.SetOutput("pertainingtoterm", val.ToString());
          } else if (StringSlicer.b(fieldName, "termPath")) {
            context.SetOutput("termpath", val.ToString());
          } else if (StringSlicer.b(fieldName, "termPathOfTermWithIds")) {
            context.SetOutput("termpathoftermwithids", val.ToString());
          } else if (StringSlicer.b(fieldName, "childTerms")) {
            context.SetOutput("childterms", val.ToString());
          } else if (StringSlicer.b(fieldName, "hasChildTerms")) {
            context.SetOutput("haschildterms", val.ToString());
          } else if (StringSlicer.b(fieldName, "termSetId")) {
            context.SetOutput("termsetid", val.ToString());
          } else {
            context.SetOutput(fieldName, val.ToString());
          }
        }
        // row.D() gates the push; when it returns 0, no item is pushed for this node.
        if (row.D() != 0) {
          context.PushItem();
        }
      }
    }

  }
}

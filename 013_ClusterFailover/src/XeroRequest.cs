using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// A request to the API made from an operation's request values: Resource and ResourceId give
  /// the address; reads send the where filter, page, offset, the other filter parameters and the API's list
  /// parameters (Statuses, InvoiceNumbers, ContactIDs...) (and
  /// the updateddateutc filter as If-Modified-Since), and
  /// turn each repeated element of the reply (RepeatElement, and SubRepeatElement for line rows)
  /// into a row of the xmlResponsePath/xmlResponseAttrName columns; writes send the
  /// xmlRequestPath/xmlRequestPathValue pairs as the XML body.
  /// </summary>
  internal abstract class XeroRequest : IRequestCommand {
    /// <summary>The API's page size: a full page means there may be another.</summary>
    internal const int PageSize = 100;

    private static readonly string[] FilterParameters = { "where", "offset", "PaymentsOnly", "modifiedafter", "Status" };

    /// <summary>
    /// The API's own parameters for the values XeroFilterBuilder sets ("path" + "Value") on an
    /// equality with a column the API filters separately: resource, value name, parameter.
    /// </summary>
    private static readonly string[][] ListParameters = {
      new[] { "Invoices", "InvoiceNumberValue", "InvoiceNumbers" },
      new[] { "Invoices", "Contact.ContactIDValue", "ContactIDs" },
      new[] { "Invoices", "StatusValue", "Statuses" },
      new[] { "PurchaseOrders", "StatusValue", "Status" },
      new[] { "PurchaseOrders", "DateValue", "DateFrom" },
      new[] { "PurchaseOrders", "DateValue", "DateTo" },
      new[] { "Quotes", "Contact.ContactIDValue", "ContactID" },
      new[] { "Quotes", "StatusValue", "Status" },
      new[] { "Assets", "AssetStatusValue", "status" }
    };

    public void ProcessRequest(global::QueryResult query) {
      Run((IDataConnection)query.GetItem("connection"), (IRequestContext)query.GetItem("request"),
        (IRequestProcessor)query.GetItem("processor"), (RequestRunner)query.GetItem("context"));
    }

    protected abstract void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner);

    /// <summary>The address of the resource: "Contacts", "Contacts/{id}", "ContactGroups/{id}/Contacts/{contact}".</summary>
    protected static string GetAddress(IRequestContext request) {
      string resource = request.GetValue("Resource");
      string id = request.GetValue("ResourceId");
      string child = null;
      int hash = resource.IndexOf('#');
      if (hash >= 0) {
        child = resource.Substring(hash + 1);
        resource = resource.Substring(0, hash);
      }
      string address = resource;
      if (!StringHelper2.IsNullOrEmpty(id))
        address += "/" + Uri.EscapeDataString(id.TrimStart('/')).Replace("%2F", "/");
      if (child != null) {
        address += "/" + child;
        if (!StringHelper2.IsNullOrEmpty(request.GetValue("DeleteContactId")))
          address += "/" + Uri.EscapeDataString(request.GetValue("DeleteContactId"));
      }
      return address;
    }

    /// <summary>Reads the reply (or the reply of a write, kept as responseXML) page by page.</summary>
    protected void Read(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner, bool paged) {
      string kept = request.GetValue("responseXML");
      if (!StringHelper2.IsNullOrEmpty(kept)) {
        Emit(kept, request, processor, runner);
        return;
      }
      bool single = !StringHelper2.IsNullOrEmpty(request.GetValue("ResourceId"));
      int page = StringHelper2.ToInt(request.GetValue("page"), 1);
      while (true) {
        List<string> query = new List<string>();
        foreach (string name in FilterParameters) {
          string value = request.GetValue(name);
          if (!StringHelper2.IsNullOrEmpty(value))
            query.Add(name + "=" + Uri.EscapeDataString(value));
        }
        string resource = request.GetValue("Resource").Split('#')[0];
        foreach (string[] list in ListParameters) {
          string value = request.GetValue(list[1]);
          if (StringHelper2.EqualsIgnoreCase(list[0], resource) && !StringHelper2.IsNullOrEmpty(value))
            query.Add(list[2] + "=" + Uri.EscapeDataString(value));
        }
        if (paged && !single)
          query.Add("page=" + page.ToString(CultureInfo.InvariantCulture));
        string reply = XeroApi.Read(connection, GetAddress(request) + (query.Count > 0 ? "?" + string.Join("&", query) : ""), request.GetValue("TenantId"), request.GetValue("updateddateutc"));
        int rows = Emit(reply, request, processor, runner);
        if (!paged || single || rows < PageSize)
          return;
        page++;
      }
    }

    /// <summary>Hands every repeated element of a reply to the processor as a row; returns how many there were.</summary>
    protected static int Emit(string reply, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      XDocument document = XDocument.Parse(reply);
      string repeat = request.GetValue("RepeatElement");
      string sub = request.GetValue("SubRepeatElement");
      int count = 0;
      foreach (XElement element in document.XPathSelectElements(repeat)) {
        count++;
        List<XElement> lines = StringHelper2.IsNullOrEmpty(sub) || !sub.StartsWith(repeat + "/", StringComparison.Ordinal)
          ? new List<XElement>()
          : element.XPathSelectElements(sub.Substring(repeat.Length + 1)).ToList();
        if (lines.Count == 0)
          lines.Add(null);
        foreach (XElement line in lines) {
          IRequestContext row = runner.CurrentRow();
          Fill(row, request, "xmlResponsePath", "xmlResponseAttrName", element, repeat, line, sub);
          Fill(row, request, "xmlArrayResponsePath", "xmlArrayResponseAttrName", element, repeat, line, sub);
          processor.HandleResponse(row);
          runner.Reset();
        }
      }
      return count;
    }

    private static void Fill(IRequestContext row, IRequestContext request, string pathName, string attrName,
        XElement element, string repeat, XElement line, string sub) {
      for (int i = 0; i < request.GetCount(pathName); i++) {
        string path = request.GetIndexedValue(pathName, i);
        string name = request.GetIndexedValue(attrName, i);
        XElement from = element;
        string relative = null;
        if (line != null && path.StartsWith(sub + "/", StringComparison.Ordinal)) {
          from = line;
          relative = path.Substring(sub.Length + 1);
        } else if (path.StartsWith(repeat + "/", StringComparison.Ordinal)) {
          relative = path.Substring(repeat.Length + 1);
        }
        if (relative == null)
          continue;
        string value = string.Join(",", from.XPathSelectElements(relative).Select(e => e.Value));
        row.SetValue(name, value.Length == 0 && from.XPathSelectElement(relative) == null ? null : value);
      }
    }

    /// <summary>
    /// Sends the request paths and values as the XML body. Paths are under the reply root
    /// ("/Contacts/Contact/Name"); the insert aggregate, when there is one, goes at its path.
    /// </summary>
    protected static string Write(IDataConnection connection, IRequestContext request, string method, string address) {
      XmlNodeBuffer body = new XmlNodeBuffer();
      body.SetKeepEmptyValues(true);
      for (int i = 0; i < request.GetCount("xmlRequestPath"); i++) {
        string path = request.GetIndexedValue("xmlRequestPath", i);
        if (!StringHelper2.IsNullOrEmpty(path))
          body.Add(path, request.GetIndexedValue("xmlRequestPathValue", i) ?? "");
      }
      string text = body.ToString();
      string aggregate = request.GetValue("xmlRequestAggregateValue");
      string aggregatePath = request.GetValue("xmlRequestAggregatePath");
      if (!StringHelper2.IsNullOrEmpty(aggregate) && !StringHelper2.IsNullOrEmpty(aggregatePath)) {
        string[] names = aggregatePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        string close = names.Length == 0 ? null : "</" + names[names.Length - 1] + ">";
        int at = close == null ? -1 : text.LastIndexOf(close, StringComparison.Ordinal);
        text = at >= 0 ? text.Substring(0, at) + aggregate + text.Substring(at) : text + aggregate;
      }
      return XeroApi.Send(connection, method, address, text, request.GetValue("TenantId"));
    }

    /// <summary>Hands the reply of a write to the processor as one row holding it as responseXML.</summary>
    protected static void Reply(string reply, IRequestProcessor processor, RequestRunner runner) {
      IRequestContext row = runner.NewContext();
      row.SetValue("responseXML", reply);
      processor.HandleResponse(row);
    }
  }
}

using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// The SELECT operation (registered as MELMETRO.HUBSPOTADOOPS.SELECT). Contacts, Companies,
  /// Deals and Tickets are read by the two-phase reader Fzx (ids page by page, then the records
  /// by id), resuming from the input's "rows@next" when an earlier call stopped after a page; so are the email
  /// campaigns updated since a time (WHERE LastUpdatedTime > x, Fzg's EmailCampaignsRecentlyUpdated).
  /// The other tables: the criteria builder Fzg gives the address with the WHERE conditions it
  /// can carry, and HubSpotApiCall reads the rows at the address's row path, page by page while
  /// the replies say there are more (or, giving no more-flag, give a total and come back full).
  /// </summary>
  internal class HubSpotSelectOperation : IO {
    public void ez(FaC context) {
      string table = context.Bi("tablename");
      FzI.iu kind = FzI.T(table);
      if (kind != FzI.iu.None) {
        new Fzx().E(kind, context, new FPF(), table, -1);
        return;
      }
      CC connection = (CC)context.BW("connection");
      SqlQueryStatement select = ((SqlParser)context.BW("query")).GetSelect();
      my columns = gg.p(context, table);
      Fzg builder = new Fzg();
      builder.S(columns);
      builder.X(connection.xR("ShowListMemberships", true));
      builder.k(select);
      // The WHERE values (Fzg.X) go to the input item, where a table script gives the rows those the replies do not
      // carry (EmailSubscriptions: the Email the statuses were read for).
      Fdy criteria = builder.X().b();
      while (criteria.vy()) {
        string name = (string)criteria.vx();
        context.Bj().jB(name, builder.X().V(name));
      }
      FzI.iu endpoint = builder.E();
      // LastUpdatedTime > x on the campaigns: the recently updated listing (newest first) gives the ids and times
      // down to that time, and Fzx reads each campaign by its id.
      if (endpoint == FzI.iu.EmailCampaignsRecentlyUpdated) {
        new Fzx().E(endpoint, context, new FPF(), table, builder.S());
        return;
      }
      string url = builder.H();
      if (string.IsNullOrEmpty(url) || url == "?")
        throw LwV.D("Select", "The table {0} is not read by this operation.", table);

      string repeat = FzI.q(endpoint);
      FPF settings = new FPF();
      settings.jB("url", url);
      settings.jB("repeatelement", repeat);
      foreach (ColumnInfo column in columns.I()) {
        string path = column.GetExtraInfo("other:relativexpath");
        if (!ax.LZ(path)) {
          settings.jB("staticxpaths#", repeat.TrimEnd('/') + "/" + path.TrimStart('/'));
          settings.jB("staticnames#", column.GetColumnName());
        }
      }
      int limit = builder.J() ? select.GetLimit() : -1;
      string countName = FzI.g(endpoint);
      int pageSize = FzI.k(endpoint);
      if (!ax.LZ(countName) && pageSize > 0) {
        settings.jB("paramnames#", countName);
        settings.jB("paramvalues#", (limit > 0 && limit < pageSize ? limit : pageSize).ToString());
      }
      // HubSpotSelect gives every listing its form-submission mode (SetFormSubmissionMode).
      Fzz.E(table, connection, settings, builder.C());
      // EcommerceSettings (HubSpotSelect): the rows are the property mappings of the four sync settings, which
      // FzL.V turns into the table's columns (SettingType from the settings they are in, AppId from the WHERE).
      Action<FPF> sink = null;
      if (ax.fc(table, "EcommerceSettings")) {
        settings.ee("subrepeatpath", repeat + "/productSyncSettings/properties", 0);
        settings.ee("subrepeatpath", repeat + "/lineItemSyncSettings/properties", 1);
        settings.ee("subrepeatpath", repeat + "/dealSyncSettings/properties", 2);
        settings.ee("subrepeatpath", repeat + "/contactSyncSettings/properties", 3);
        FzL mappings = new FzL { cmp = builder, cmo = StatementType.SELECT };
        sink = row => { context.Bc().vm("*"); mappings.V(row, context); };
      }
      string offsetName = FzI.w(endpoint);
      string offset = null;
      CommandProperties properties = new CommandProperties(context, settings, () => offset = settings.BR("childpagingrow"), sink);
      string asked = null;
      while (true) {
        offset = null;
        int before = properties.Pushed;
        new HubSpotApiCall().ExecuteRequest(properties);
        if (ax.LZ(offset) && properties.Value("has-more") == null)
          offset = NextByTotal(properties, properties.Pushed - before, pageSize);
        if (ax.LZ(offset) || ax.LZ(offsetName) || offset == asked || (limit >= 0 && properties.Pushed >= limit))
          return;
        asked = offset;
        SetParameter(settings, offsetName, offset);
      }
    }

    /// <summary>
    /// HubSpotSelect's rule for a reply that gives no more-flag: when it gives a total and the page
    /// came back full, the next page is at the reply's offset plus the page size; else there is none.
    /// </summary>
    private static string NextByTotal(CommandProperties properties, int read, int pageSize) {
      if (pageSize <= 0 || read != pageSize || ax.fV(properties.Value("total"), 0L) <= 0)
        return null;
      return (ax.fV(properties.Value("offset"), 0L) + pageSize).ToString();
    }

    /// <summary>Sets a request parameter, replacing the value it has.</summary>
    private static void SetParameter(FPF settings, string name, string value) {
      for (int index = 0; index < settings.BG("paramnames"); index++) {
        if (settings.jo("paramnames", index) == name) {
          settings.ee("paramvalues", value, index);
          return;
        }
      }
      settings.jB("paramnames#", name);
      settings.jB("paramvalues#", value);
    }
  }
}

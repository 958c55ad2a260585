using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// The settings of one request of an operation (its settings item: url, requesttype, postdata,
  /// the paramnames/paramvalues pairs, repeatelement, staticxpaths/staticnames...), the
  /// operation's context the rows of the reply go to, and what the operation does when a reply
  /// asks for the next page (OnPerformNextChildCall, after "childpagingrow" is set).
  /// </summary>
  internal class CommandProperties {
    private readonly HubSpotOperationContext context;
    private readonly HubSpotScriptItem settings;
    private readonly Action nextChildCall;

    private readonly Action<HubSpotScriptItem> rows;

    public CommandProperties(HubSpotOperationContext context, HubSpotScriptItem settings, Action nextChildCall) {
      this.context = context;
      this.settings = settings;
      this.nextChildCall = nextChildCall;
    }

    /// <summary>Settings whose reply rows go to the given sink instead of the context.</summary>
    internal CommandProperties(HubSpotOperationContext context, HubSpotScriptItem settings, Action nextChildCall, Action<HubSpotScriptItem> rows) : this(context, settings, nextChildCall) {
      this.rows = rows;
    }

    public IDataConnection GetConnection() {
      return (IDataConnection)context.GetObject("connection");
    }

    public string GetItem(string name) {
      return settings.GetValue(name);
    }

    public string GetItem(string name, int index) {
      return settings.GetValueAt(name, index);
    }

    public int GetCounterpartCount(string name) {
      return settings.GetValueCount(name);
    }

    public void Set(string name, string value) {
      settings.SetValue(name, value);
    }

    public void OnPerformNextChildCall() {
      if (nextChildCall != null)
        nextChildCall();
    }

    /// <summary>The values the last reply gave outside its rows (the paging token "offset", "total", "has-more"), by name.</summary>
    internal JsonResultWriter.SchemaValues Values = new JsonResultWriter.SchemaValues();

    /// <summary>The first value of that name the last reply gave outside its rows; null when it gave none.</summary>
    internal string Value(string name) {
      ArrayList<string> values = Values.Get(name);
      return values == null || values.Count == 0 ? null : values[0];
    }

    /// <summary>The rows handed to the context.</summary>
    internal int Pushed;

    /// <summary>Hands a row of the reply to the operation's context.</summary>
    internal void Push(HubSpotScriptItem row) {
      Pushed++;
      if (rows != null)
        rows(row);
      else
        context.PushItem(row);
    }
  }
}

using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Runs an operation's requests and collects the rows it emits. A request fills the current row
  /// (CurrentRow) with a reply row's values and hands it to the operation, which emits it (EmitRow) or drops it.
  /// </summary>
  internal sealed class RequestRunner {
    private readonly IDataConnection connection;
    private readonly SqlParser query;
    private readonly QueryParameterCollection parameters;
    private readonly List<StringIndexMap<string, string>> output = new List<StringIndexMap<string, string>>();
    private XeroRequestContext current = NewRow();

    public RequestRunner(IDataConnection connection, SqlParser query, QueryParameterCollection parameters) {
      this.connection = connection;
      this.query = query;
      this.parameters = parameters;
    }

    /// <summary>The current row.</summary>
    public IRequestContext CurrentRow() {
      return current;
    }

    /// <summary>A new, empty context.</summary>
    public IRequestContext NewContext() {
      return new XeroRequestContext();
    }

    /// <summary>Sets a value of the current row.</summary>
    public void SetValue(string name, string value) {
      current.SetValue(name, value);
    }

    /// <summary>Emits the current row and starts a new one.</summary>
    public void EmitRow() {
      StringIndexMap<string, string> row = new StringIndexMap<string, string>();
      foreach (string name in current.GetNames())
        row.Put(name, current.GetValue(name));
      output.Add(row);
      current = NewRow();
    }

    /// <summary>Runs a request; its reply rows go to the processor.</summary>
    public void RunRequest(IRequestCommand request, IRequestContext properties, IRequestProcessor processor) {
      request.ProcessRequest(new OperationQuery(connection, query, parameters, properties, processor, this));
    }

    /// <summary>Runs a request and returns its replies.</summary>
    public IRequestContext[] GetReplies(IRequestCommand request, IRequestContext properties) {
      Collector replies = new Collector();
      request.ProcessRequest(new OperationQuery(connection, query, parameters, properties, replies, this));
      return replies.Rows.ToArray();
    }

    /// <summary>Drops what the current row holds, when the processor did not emit it.</summary>
    internal void Reset() {
      current = NewRow();
    }

    internal List<StringIndexMap<string, string>> GetRows() {
      return output;
    }

    private static XeroRequestContext NewRow() {
      return new XeroRequestContext(new ResultEnvelope("", null), false);
    }

    /// <summary>Keeps the replies of a request.</summary>
    private sealed class Collector : IRequestProcessor {
      internal readonly List<IRequestContext> Rows = new List<IRequestContext>();

      public void HandleResponse(IRequestContext row) {
        Rows.Add(row);
      }
    }
  }
}

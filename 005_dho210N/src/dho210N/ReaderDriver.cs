using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// Drives a reader (Ks) on a connection: each ch() runs the reader's next request. A failure
  /// of the request reaches the reader as UK, with the request's message.
  /// </summary>
  internal class ReaderDriver {
    private readonly IDataConnection connection;
    private readonly Ks reader;

    public ReaderDriver(IDataConnection connection, Ks reader) {
      this.connection = connection;
      this.reader = reader;
    }

    public void ch() {
      try {
        reader.ch();
      } catch (System.Data.Common.DbException ex) {
        throw new UK(ex);
      }
    }
  }
}

/*
 * Prepares a batch update aimed at the site's "_api" URL and hands it to the inherited w. When the
 * update draws its rows from a select, it first maps the select's columns onto the target table.
 * It refuses the batch unless at least one mapped column is a key.
 */
using System;
using EvdeFen.Sql;
namespace SharePointDataProvider {
    class BatchUpdateHandler : BatchHandlerBase, IOperation {
        public void Execute(RequestContext f) {
            PrepareRequest(f);
            // Set after PrepareRequest, so this value replaces whatever PrepareRequest left in
            // ddp.
            this.ddp = false;
            AuthSettingsProvider.ConfigureConnection(siteConnection, f, requestSettings);
            requestSettings.SetValue("url", siteUrl + "_api");
            SqlParser ab = (SqlParser)f.GetNamedObject("query");
            // An update with no source select skips the key check entirely.
            if (ab.GetUpdate().GetSelect() != null) {
                ColumnMapping ae = null;
                try {
                    SchemaTable table = siteConnection.WJ().F(new SqlTable(ab.GetUpdate().GetSelect().GetTable().GetName()));
                    ae = new ColumnMapping(table, ab.GetUpdate().GetSelect().GetColumns(), ab.GetUpdate().GetColumns(), ab.GetUpdate().GetTable(), siteConnection);
                }
                catch (Exception af) {
                    // Any failure while resolving the source table or building the mapping
                    // surfaces as a BatchException that carries the original message.
                    throw new BatchException(ExceptionDetails.GetMessage(af));
                }
                bool ah = false;
                // Stops at the first column flagged as a key, because a single key column is
                // enough to pass.
                foreach (ColumnInfo ak in ae.bep) {
                    if (ak.GetIsKey()) {
                        ah = true;
                        break;
                    }
                }
                if (!ah) {
                    throw ErrorMessages.B("", ErrorMessages.A("Unable to execute the batch query. The filter must only compare primary keys with an '='. The column [{0}] is either not a primary key or not compared with an '='.", new object[] {}), new object[] {});
                }
            }
            w(f);
        }
    }
}

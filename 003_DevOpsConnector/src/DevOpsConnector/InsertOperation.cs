/*
 * Inserts rows into a remote entity set, either through g for an INSERT with literal values or as
 * a multipart batch of POST requests when the INSERT takes its rows from a sub-select. ParseQuery
 * caches the parsed statement from the context's "query" value in QueryParser and InsertStatement.
 * The batch path serializes each source row with s in the content type that y gives, frames it
 * with its own headers and Content-Length, and sends the batch through a ReadHandler before
 * passing the responses to m. Bound values naming "#temp" tables are handed to TempTableCleaner
 * after the rows are read.
 */
using EvdeFen.Sql;
using System;
using System.Text;

namespace DevOpsConnector
{
    internal class InsertOperation : RequestHandlerBase, IOperation
    {
        /// <summary>
        /// When not null, replaces the table href as the base of every batch POST target.
        /// </summary>
        protected internal string ServiceRoot;

        internal CacheDictionary<string, EvdeFen.Sql.ColumnInfo> ColumnMap = new CacheDictionary<string, EvdeFen.Sql.ColumnInfo>();

        protected internal EvdeFen.Sql.SqlXsertStatement InsertStatement;

        protected internal EvdeFen.Sql.SqlParser QueryParser;

        protected internal string DefaultPath = "";

        protected internal string UseChangeset = "";
        protected internal bool TrailingSlash = true;

        public string GetRequestBody()
        {
            return "";
        }

        public void Execute(IRequestContext context)
        {
            L(context);
            ParseQuery(context);
            ExecuteInsert(context);
        }

        public void ExecuteInsert(IRequestContext context)
        {
            dcn.KU("useidurl", Convert.ToString(N));
            // ParseQuery runs here only if both fields are null, so values assigned to either one
            // beforehand are kept.
            if (QueryParser == null && InsertStatement == null)
            {
                ParseQuery(context);
            }
            // An INSERT without a sub-select goes to g with ColumnMap, UseChangeset and
            // DefaultPath; anything else, including a null InsertStatement, goes to the batch
            // path.
            if (InsertStatement != null && InsertStatement.GetSelect() == null)
            {
                g(context, ColumnMap, new InsertHandler(), UseChangeset, DefaultPath, "", "insert", null);
            }
            else
            {
                ExecuteBatchInsert(context);
            }
        }

        private void ExecuteBatchInsert(IRequestContext context)
        {
            bool flag = !StringUtil.QL(dcr.GetConnectionProperty("HTTPTestFile"));
            string value = flag ? "guid" : StringUtil.h();
            SqlTextBuilder builder = new SqlTextBuilder();
            // As in the delete batch, base.i chooses between one shared changeset opened here and
            // one batch part and changeset per row inside the loop.
            if (base.i)
            {
                builder.Uj("--batch_").Uj(value).Uj("\r\n");
            }
            string value2 = flag ? "guid" : StringUtil.h();
            if (base.i)
            {
                builder.Uj("Content-Type: multipart/mixed; boundary=changeset_").Uj(value2).Uj("\r\n\r\n");
            }
            EvdeFen.Sql.TableInfo tableInfo = q(dcr, context, dcn, QueryParser.GetStatement().GetTable().GetSchema(), QueryParser.GetStatement().GetTableName(), true);
            string name = InsertStatement.GetSelect().GetTable().GetName();
            string tableName = tableInfo.GetTableName();
            string text = StringUtil.yG(dcn.Dz("batch_tablehref"), tableInfo.GetExtraInfo("other:TableHref"));
            // Host keeps the href text between "://" and the next "/".
            string host = StringHelper.w(text, text.IndexOf("://") + 3);
            if (host.Contains("/"))
            {
                host = StringHelper.u(host, 0, host.IndexOf("/"));
            }
            // num and contentType are computed once and reused for every row; contentType also
            // picks the accept header, the XML declaration and the RepeatPath parameter.
            double num = M();
            string contentType = y(tableInfo);
            CacheDictionary<string, ColumnMapping> mappings = new CacheDictionary<string, ColumnMapping>();
            CacheDictionary<string, string> keyColumns = new CacheDictionary<string, string>();
            ReferenceMap references = new ReferenceMap();
            O(tableName, context, mappings, keyColumns, references);
            DataSource dataSource = dcr.pA();
            RecordReader reader = null;
            RecordSetBinding binding = null;
            bool flag2 = !StringUtil.QL(dcr.GetConnectionProperty("GenerateHTTPTestFile")) || !StringUtil.QL(dcr.GetConnectionProperty("HTTPTestFile"));
            try
            {
                reader = dataSource.q(new EvdeFen.Sql.SqlTable(name));
                binding = new RecordSetBinding(reader, InsertStatement.GetSelect().GetColumns(), InsertStatement.GetColumns(), InsertStatement.GetTable(), dcr);
            }
            catch (Exception ex)
            {
                throw new ConnectorException(ErrorFormatter.y(ex));
            }
            if (reader.HK() > 0)
            {
                // The loop counter i hides the inherited member i, which is why the flag is
                // written base.i in this method.
                for (int i = 0; reader.Hs(); i++)
                {
                    string suffix = d(reader);
                    if (!base.i)
                    {
                        value2 = (flag ? ("guid_" + (i + 1)) : StringUtil.h());
                        builder.Uj("--batch_").Uj(value).Uj("\r\n");
                        builder.Uj("Content-Type: multipart/mixed; boundary=changeset_").Uj(value2)
                            .Uj("\r\n\r\n");
                    }
                    builder.Uj("--changeset_").Uj(value2).Uj("\r\n");
                    builder.Uj("Content-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n");
                    // The target is ServiceRoot or the table href, then the suffix from d, then
                    // "/" if TrailingSlash; base ".../Items" with an empty suffix gives
                    // ".../Items/".
                    string text2 = ((ServiceRoot != null) ? ServiceRoot : text) + suffix + (TrailingSlash ? "/" : "");
                    builder.Uj("POST ").Uj(text2).Uj(" HTTP/1.1\r\nHost: ")
                        .Uj(host)
                        .Uj("\r\nAccept-Encoding: gzip, deflate\r\nContent-Type: ")
                        .Uj(contentType)
                        .Uj("\r\nContent-ID: ")
                        .Uj(i + 1)
                        .Uj("\r\n");
                    if (dcy)
                    {
                        builder.Uj("Cookie: ").Uj(dcr.GetConnectionProperty("_sapcookie")).Uj("\r\n");
                        builder.Uj("X-CSRF-Token: ").Uj(dcr.GetConnectionProperty("_sapcsrftoken"))
                            .Uj("\r\n");
                    }
                    if (contentType.Equals("application/atom+xml"))
                    {
                        builder.Uj("accept: application/atom+xml,application/atomsvc+xml,application/xml\r\n");
                    }
                    else
                    {
                        builder.Uj("accept: application/json\r\n");
                    }
                    string text3 = s(reader, contentType, num, references, mappings, keyColumns, binding, "", "", "insert", flag2);
                    // The XML declaration is added only to non-empty XML bodies, and
                    // Content-Length is computed afterwards from StringUtil.Lc(text3), so it
                    // includes the declaration.
                    if (!StringUtil.QL(text3) && contentType.Contains("xml"))
                    {
                        text3 = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\r\n" + text3;
                    }
                    builder.Uj("Content-Length: ").Uj(StringUtil.Lc(text3).Length).Uj("\r\n");
                    builder.Uj("\r\n").Uj(text3).Uj("\r\n\r\n");
                    if (!base.i)
                    {
                        builder.Uj("--changeset_").Uj(value2).Uj("--\r\n\r\n");
                    }
                }
                // Each bound value whose lowercased text contains "#temp" after position 0 goes to
                // TempTableCleaner.S; a failure stops the insert with ConnectorException before
                // the batch is sent.
                for (int j = 0; j < binding.V.Length; j++)
                {
                    string text4 = reader.pj(binding.y[j]);
                    if (text4 != null && text4.ToLower().IndexOf("#temp") > 0)
                    {
                        try
                        {
                            TempTableCleaner.S(dcr.pA(), text4);
                        }
                        catch (Exception x2)
                        {
                            throw new ConnectorException(x2);
                        }
                    }
                }
            }
            if (base.i)
            {
                builder.Uj("--changeset_").Uj(value2).Uj("--\r\n\r\n");
            }
            builder.Uj("--batch_").Uj(value).Uj("--\r\n");
            dcn.KU("batchid", value);
            dcn.KU("postdata", builder.ToString());
            // ContinueOnError is read only for a shared changeset; per-row changesets always send
            // "true".
            dcn.KU("continueonerror", base.i ? dcr.GetConnectionProperty("ContinueOnError") : "true");
            k(dcn);
            dcn.KU("parentType", "Singleton");
            // For XML responses, RepeatPath directs reading to each entry's properties element.
            if (contentType.Contains("xml"))
            {
                dcn.KU("RepeatPath", "/entry/content/properties");
            }
            DataRow2[] objectRow = context.ge(new ReadHandler(), dcn);
            // Unlike the delete batch, no change list is passed, so m receives null in its place.
            m(context, dataSource, keyColumns, objectRow, N, null);
        }

        private void ParseQuery(IRequestContext context)
        {
            QueryParser = (EvdeFen.Sql.SqlParser)context.Di("query");
            InsertStatement = QueryParser.GetInsert();
        }
    }
}

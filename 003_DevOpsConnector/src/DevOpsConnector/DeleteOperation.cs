/*
 * Deletes rows from a remote entity set in one of two ways, chosen from the parsed SQL that the
 * context holds under "query". A plain DELETE sends one request for an entity whose id comes from
 * EntityId or from the WHERE criteria, and four not-found style service messages are turned into
 * KeyNotFoundError. A DELETE driven by a sub-select reads the source rows and builds a multipart
 * batch body in the OData batch layout, with one DELETE request per row. It then sends that body
 * through a ReadHandler using the shared dcn parameters and hands the responses and per-row keys
 * to m.
 */
using EvdeFen.Sql;
using System;
using System.Text;

namespace DevOpsConnector
{
    internal class DeleteOperation : RequestHandlerBase, IOperation
    {
        /// <summary>
        /// Used as the entity id instead of the id parsed from the WHERE criteria whenever
        /// StringUtil.QL(EntityId) is false.
        /// </summary>
        protected internal string EntityId = "";

        public string GetRequestBody()
        {
            return "";
        }

        public void Execute(IRequestContext context)
        {
            L(context);
            ExecuteDelete(context);
        }

        public void ExecuteDelete(IRequestContext context)
        {
            // Convert.ToString on the bool gives "True" or "False"; N also decides later whether
            // batch change keys are the request path or the key column values.
            dcn.KU("useidurl", Convert.ToString(N));
            EvdeFen.Sql.SqlParser sqlParser = (EvdeFen.Sql.SqlParser)context.Di("query");
            EvdeFen.Sql.TableInfo tableInfo = q(dcr, context, dcn, sqlParser.GetStatement().GetTable().GetSchema(), sqlParser.GetStatement().GetTableName(), true);
            // Only a DELETE with no sub-select takes the single-entity path; a DELETE with a
            // sub-select, or a null DELETE statement, goes to ExecuteBatchDelete.
            if (!(sqlParser.GetDelete() == null || sqlParser.GetDelete().GetSelect() != null))
            {
                sqlParser.GetDelete().GetColumns();
                string text = P(sqlParser.GetDelete().GetCriteria(), tableInfo, M());
                dcn.KU("id", (!StringUtil.QL(EntityId)) ? EntityId : text);
                k(dcn);
                J(dcn, tableInfo);
                try
                {
                    O(new DeleteHandler(), null);
                }
                catch (DataAccessException error)
                {
                    // These four messages surface as KeyNotFoundError with the same message text;
                    // every other DataAccessException is rethrown as the same object.
                    if (StringUtil.LD(error).Contains("Resource not found for the segment") || StringUtil.LD(error).Contains("The specified entity does not exist.") || StringUtil.LD(error).Contains("Resource could not be discovered.") || StringUtil.LD(error).Contains("Id is malformed."))
                    {
                        throw new KeyNotFoundError(StringUtil.LD(error));
                    }
                    throw error;
                }
                // The single path reports exactly one affected row whenever O did not throw; no
                // count is read from the response.
                context.gl("@affectedrows", "1");
                context.Dj();
            }
            else
            {
                ExecuteBatchDelete(context, sqlParser, tableInfo);
            }
        }

        private void ExecuteBatchDelete(IRequestContext context, EvdeFen.Sql.SqlParser sql, EvdeFen.Sql.TableInfo tableResult)
        {
            // When flag is true (derived from HTTPTestFile), both boundaries are the literal
            // "guid", and per-row changesets become guid_1, guid_2 and so on; otherwise they come
            // from StringUtil.h(). value is the batch boundary and value2 the changeset boundary.
            bool flag = !StringUtil.QL(dcr.GetConnectionProperty("HTTPTestFile"));
            string value = flag ? "guid" : StringUtil.h();
            SqlTextBuilder builder = new SqlTextBuilder();
            // When i is true, one changeset is opened here and closed after the loop, so every
            // row's DELETE shares it; otherwise each row opens and closes its own batch part and
            // changeset inside the loop.
            if (i)
            {
                builder.Uj("--batch_").Uj(value).Uj("\r\n");
            }
            string value2 = flag ? "guid" : StringUtil.h();
            if (i)
            {
                builder.Uj("Content-Type: multipart/mixed; boundary=changeset_").Uj(value2).Uj("\r\n\r\n");
            }
            string tableName = tableResult.GetTableName();
            string text = tableResult.GetExtraInfo("other:TableHref");
            string name = sql.GetDelete().GetSelect().GetTable().GetName();
            string host = StringHelper.w(text, text.IndexOf("://") + 3);
            if (host.Contains("/"))
            {
                host = StringHelper.u(host, 0, host.IndexOf("/"));
            }
            // mappings is keyed by lowercased column name; keyColumns maps each key column's
            // internal name to its column name and later selects the reader values used as batch
            // keys.
            CacheDictionary<string, ColumnMapping> mappings = new CacheDictionary<string, ColumnMapping>();
            CacheDictionary<string, string> keyColumns = new CacheDictionary<string, string>();
            EvdeFen.Sql.ColumnInfo[] columns = ColumnLister.O(context, tableResult.GetCatalogName(), tableResult.GetSchemaName(), tableName);
            for (int index = 0; index < columns.Length; index++)
            {
                ColumnMapping mapping = new ColumnMapping();
                mapping.j = columns[index].GetColumnName();
                mapping.r = columns[index].GetExtraInfo("other:internalcolumnname");
                // Columns whose internal name starts with "EvdeFen." are skipped, so they are
                // neither key columns nor mapped.
                if (mapping.r.StartsWith("EvdeFen."))
                {
                    continue;
                }
                mapping.U = columns[index].GetDataType();
                mapping.W = columns[index].GetExtraInfo("other:internaldatatype");
                mapping.h = columns[index].GetExtraInfo("other:schemanamespace");
                mapping.E = columns[index].GetIsKey();
                if (mapping.E)
                {
                    keyColumns.c(mapping.r, mapping.j);
                }
                mappings.c(mapping.j.ToLower(), mapping);
            }
            DataSource dataSource = dcr.pA();
            RecordReader reader = null;
            RecordSetBinding binding = null;
            try
            {
                // The reader opens the table named in the sub-select, and the binding pairs its
                // columns with the sub-select columns; any failure is rethrown as
                // ConnectorException.
                reader = dataSource.q(new EvdeFen.Sql.SqlTable(name));
                binding = new RecordSetBinding(reader, sql.GetDelete().GetSelect().GetColumns(), sql.GetDelete().GetSelect().GetColumns(), sql.GetDelete().GetTable(), dcr);
            }
            catch (Exception ex)
            {
                throw new ConnectorException(ErrorFormatter.y(ex));
            }
            ChangeList changes = new ChangeList();
            // num is the reader index of an "etag" column, looked up on the first row only and
            // reused for later rows; -1 means none, so eTag stays empty before Z is applied.
            int num = -1;
            if (reader.HK() > 0)
            {
                for (int row = 0; reader.Hs(); row++)
                {
                    DataRow2 objectRow = RequestHandlerBase.fA(dcm, reader, binding);
                    string text2 = G(mappings, tableResult, M(), false, objectRow, "");
                    if (row == 0 && reader.pN("etag") > -1)
                    {
                        num = reader.pN("etag");
                    }
                    string eTag = "";
                    if (num > -1)
                    {
                        eTag = reader.pj(num);
                    }
                    eTag = Z(eTag);
                    if (!i)
                    {
                        value2 = (flag ? ("guid_" + (row + 1)) : StringUtil.h());
                        builder.Uj("--batch_").Uj(value).Uj("\r\n");
                        builder.Uj("Content-Type: multipart/mixed; boundary=changeset_").Uj(value2).Uj("\r\n\r\n");
                    }
                    builder.Uj("--changeset_").Uj(value2).Uj("\r\n");
                    builder.Uj("Content-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n");
                    // Content-ID is the 1-based row number, so the third row sends 3.
                    builder.Uj("DELETE ").Uj(text2).Uj(h()).Uj(" HTTP/1.1\r\nHost: ")
                        .Uj(host)
                        .Uj("\r\nAccept-Encoding: gzip, deflate\r\nContent-ID: ")
                        .Uj(row + 1)
                        .Uj("\r\n");
                    if (dcy)
                    {
                        builder.Uj("Cookie: ").Uj(dcr.GetConnectionProperty("_sapcookie")).Uj("\r\n");
                        builder.Uj("X-CSRF-Token: ").Uj(dcr.GetConnectionProperty("_sapcsrftoken")).Uj("\r\n");
                    }
                    // When e is true each request carries If-Match with the row's etag, or
                    // If-Match: * when StringUtil.QL(eTag) is true.
                    if (e)
                    {
                        builder.Uj((!StringUtil.QL(eTag)) ? ("If-Match: " + eTag + "\r\n") : "If-Match: *\r\n");
                    }
                    // Each row adds exactly one entry to changes, in row and Content-ID order:
                    // with N it is "Id" set to the request path text2. Otherwise it holds each key
                    // column the reader exposes under the lowercased name, skipping null values,
                    // so an entry can be empty.
                    if (N)
                    {
                        ObjectDictionary keys = new ObjectDictionary();
                        keys.G("Id", text2);
                        changes.Add(keys);
                    }
                    else
                    {
                        ObjectDictionary keys = new ObjectDictionary();
                        Enumerator2 keyNames = keyColumns.E();
                        while (keyNames.Ur())
                        {
                            string item = (string)keyNames.UY();
                            string text3 = keyColumns.P(item);
                            if (reader.pN(text3.ToLower()) > -1)
                            {
                                string text4 = reader.pj(reader.pN(text3.ToLower()));
                                if (text4 != null)
                                {
                                    keys.G(text3, text4);
                                }
                            }
                        }
                        changes.Add(keys);
                    }
                    builder.Uj("\r\n\r\n");
                    if (!i)
                    {
                        builder.Uj("--changeset_").Uj(value2).Uj("--\r\n\r\n");
                    }
                }
            }
            if (i)
            {
                builder.Uj("--changeset_").Uj(value2).Uj("--\r\n\r\n");
            }
            builder.Uj("--batch_").Uj(value).Uj("--\r\n");
            dcn.KU("batchid", value);
            dcn.KU("postdata", builder.ToString());
            // ContinueOnError is read only for the shared-changeset form; with one changeset per
            // row the value is always "true".
            dcn.KU("continueonerror", i ? dcr.GetConnectionProperty("ContinueOnError") : "true");
            k(dcn);
            dcn.KU("parentType", "Singleton");
            DataRow2[] objectRow2 = context.ge(new ReadHandler(), dcn);
            m(context, dataSource, keyColumns, objectRow2, N, changes);
        }
    }
}

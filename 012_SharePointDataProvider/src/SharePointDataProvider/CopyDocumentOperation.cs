/*
 * Copies a document to another library and can then copy chosen column values from the source item
 * onto the copy. Execute sends an spsCopyDocument request with this object as the result sink.
 * OnResultReceived uses the readingMetadata flag to tell the two kinds of result apart: copy
 * results become output values and supply newItemId, while metadata lookup results are stored in
 * sourceItem. When metadata names are given, GetMetadataValues queries the source library for
 * those columns, and SqlOperationBase.UpdateItem writes them to the item whose ID a copy result
 * put in newItemId.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
namespace SharePointDataProvider
{
    internal class CopyDocumentOperation : IOperation, IResultSink
    {
        /// <summary>
        /// Row delivered during the metadata lookup; GetMetadataValues reads the column values from
        /// it once the lookup call returns.
        /// </summary>
        private ConnectionParameters sourceItem;
        /// <summary>
        /// Set by Execute before any request goes out, because OnResultReceived writes its output
        /// values here.
        /// </summary>
        private RequestContext context;
        /// <summary>
        /// While readingMetadata is false the row is a copy result. Its result value is always
        /// output, and its ID is kept in newItemId for the later metadata update. The ID and
        /// document fields are output only when ReturnID was true. In the metadata phase the row is
        /// only stored, and each later row replaces the earlier one.
        /// </summary>
        public void OnResultReceived(ConnectionParameters result)
        {
            if (!readingMetadata)
            {
                ResultRow row = ((ResultWrapper)(object)result).w();
                context.SetOutputValue("result", row.s("result"));
                newItemId = row.s("ID");
                if (this.returnId)
                {
                    context.SetOutputValue("ID", newItemId);
                    context.SetOutputValue("_dlc_DocId", row.s("_dlc_DocId"));
                    context.SetOutputValue("_dlc_DocIdUrl",
row.s("_dlc_DocIdUrl"));
                    context.SetOutputValue("vti_author", row.s("vti_author"));
                    context.SetOutputValue("vti_etag", row.s("vti_etag"));
                    context.SetOutputValue("FileRef", row.s("FileRef"));
                }
                context.PushOutput();
            }
            else
            {
                sourceItem = result;
            }
        }
        public string GetDefaultSource()
        {
            return null;
        }
        public void Execute(RequestContext request)
        {
            context = request;
            string library = request.GetInputValue("library");
            ConnectionInfo connection = (ConnectionInfo)request.GetNamedObject("connection");
            // Points the connection at the site part of the library path, so "Sites/Team/Docs"
            // gives "Sites/Team" and the copy runs against that site.
            connection.SetConnectionProperty("_subsite", SqlOperationBase.GetParentPath(library));
            readingMetadata = false;
            ConnectionParameters parameters = RecordFactory.A();
            // Read with false as the fallback; the same flag decides in OnResultReceived whether
            // the ID and document fields are output.
            this.returnId = ExceptionHelper.ToBoolean(request.GetInputValue("ReturnID"), false);
            int metadataCount = request.mH("MetadataName");
            if (this.returnId)
            {
                parameters.SetValue("ReturnID", "True");
            }
            string newLibrary = request.GetInputValue("NewLibrary");
            string documentName = request.GetInputValue("DocumentName");
            parameters.SetValue("Library", library);
            parameters.SetValue("list", library);
            parameters.SetValue("DocumentName", documentName);
            parameters.SetValue("NewDocumentName", request.GetInputValue("NewDocumentName"));
            parameters.SetValue("NewLibrary", newLibrary);
            parameters.SetValue("NewList", newLibrary);
            parameters.SetValue("operationname", "spsCopyDocument");
            ((DefinitionRegistrar)(object)request).Go(new SharePointOperationDispatcher(), parameters, this);
            // From here on, rows reaching OnResultReceived are treated as the source item's
            // metadata rather than copy results.
            readingMetadata = true;
            if (metadataCount > 0)
            {
                ItemList<string> metadataNames = new ItemList<string>();
                // A single MetadataName value may hold a <Values> list, which ParseValues splits;
                // if parsing throws, the raw text is used as one column name.
                if (metadataCount == 1)
                {
                    string metadataName = request.GetInputValue("MetadataName");
                    try
                    {
                        string[] names = SqlOperationBase.ParseValues(request, metadataName);
                        for (int i = 0; i < names.Length; i++)
                        {
                            metadataNames.Add(names[i]);
                        }
                    }
                    catch (System.Exception)
                    {
                        metadataNames.Add(metadataName);
                    }
                }
                else
                {
                    for (int i = 0; i < metadataCount; i++)
                    {
                        metadataNames.Add(request.aJ("MetadataName", i));
                    }
                }
                ColumnMap<string, string> metadataValues = GetMetadataValues(request, library, metadataNames, documentName);
                // The target library may sit on another site, so _subsite is switched to the new
                // library's parent path before the update.
                connection.SetConnectionProperty("_subsite", SqlOperationBase.GetParentPath(newLibrary));
                SqlOperationBase.UpdateItem(request, newLibrary, metadataValues, newItemId);
            }
        }
        /// <summary>
        /// Builds a SELECT of the named columns from the last path segment of library, filtered on
        /// Name equal to documentName. After the lookup it collects each name with sourceItem's
        /// value for it. Any failure, including one while building the query, is rethrown as a
        /// SharePoint Exception carrying the original message.
        /// </summary>
        private ColumnMap<string, string> GetMetadataValues(RequestContext request, string library, ItemList<string> columnNames,
string documentName)
        {
            ColumnMap<string, string> values;
            try
            {
                ConnectionParameters parameters = RecordFactory.A();
                string table = SqlOperationBase.GetLastSegment(library);
                parameters.SetValue("operationname", "spsListItems");
                parameters.SetValue("table", table);
                EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite");
                builder.SetStatement(new EvdeFen.Sql.SqlSelectStatement((EvdeFen.Sql.Dialect)null));
                EvdeFen.Sql.SqlTable sqlTable = new EvdeFen.Sql.SqlTable(table);
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
                ItemEnumerator<string> names = columnNames.j();
                try
                {
                    while (names.MoveNext())
                    {
                        columns.Add(new EvdeFen.Sql.SqlGeneralColumn(names.Current));
                    }
                }
                finally
                {
                    if (names != null)
                    {
                        ((System.IDisposable)names).Dispose();
                    }
                }
                builder.SetTable(sqlTable);
                builder.SetColumns(columns);
                builder.SetCriteria(new EvdeFen.Sql.SqlCriteria((EvdeFen.Sql.SqlExpression)new
EvdeFen.Sql.SqlGeneralColumn("Name"), EvdeFen.Sql.ComparisonType.EQUAL, (EvdeFen.Sql.SqlExpression)new
EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.STRING, documentName))));
                request.ac("query", EvdeFen.Sql.SqlParser.Parse(builder.Build()));
                ((DefinitionRegistrar)(object)request).Go(new VersionViewRouter(), parameters, this);
                ColumnMap<string, string> result = new ColumnMap<string, string>();
                names = columnNames.j();
                try
                {
                    while (names.MoveNext())
                    {
                        string name = names.Current;
                        result.N(name, sourceItem.GetValue(name));
                    }
                }
                finally
                {
                    if (names != null)
                    {
                        ((System.IDisposable)names).Dispose();
                    }
                }
                values = result;
            }
            catch (System.Exception ex)
            {
                throw ExceptionFactory.Create("SharePoint Exception", ExceptionDetails.GetMessage(ex));
            }
            return values;
        }
        /// <summary>
        /// Empty until a copy result arrives; it is passed as the item ID to UpdateItem.
        /// </summary>
        private string newItemId = "";
        private bool readingMetadata = false;
        private bool returnId = false;
    }
}

/*
 * Runs the shared setup for every SQL command against the connector. Execute pulls the connection
 * and parsed query out of the request context and copies its settings into a private row. It then
 * lets the subclass hook InitializeComponents supply the connector, query builder and type
 * registry, initializes the connector, and builds the query for supported statements. The static
 * error and result paths are shared by all instances and are written into Settings at the end of
 * Execute. ApplyOpSettings and FetchRows later hand OpSettings to an operation through the request
 * attribute "OpSettings".
 */
using System;
using System.Data;
using System.Data.CData;
namespace DevOpsConnector
{
   /// <summary>
   /// Base class for all operations in the generic provider.
   /// </summary>
   internal  abstract class ApiCommandBase : IBaseCommand
   {
      /// <summary>
      /// These static arrays hold the JSON paths for error text and codes. Because they are static,
      /// a subclass that reassigns them changes them for every instance, not only its own.
      /// </summary>
      static ApiCommandBase()
      {
         string[] paths = new string[1];
         paths[0] = "/json/error/message";
         ErrorMessagePath = paths;
         paths = new string[1];
         paths[0] = "/json/error/code";
         ErrorCodePath = paths;
         DefaultResultPaths = null;
         DefaultCountPaths = null;
         DefaultPagingPath = null;
         DefaultFilterPaths = null;
         DefaultSortPaths = null;
         DefaultIdPath = null;
      }
      protected internal static string[] ErrorMessagePath;
      protected internal static string[] ErrorCodePath; 
      protected internal static string[] DefaultResultPaths; 
      protected internal static string[] DefaultCountPaths; 
      protected internal static string DefaultPagingPath;
      protected internal static string[] DefaultFilterPaths;
      protected internal static string[] DefaultSortPaths;
      protected internal static string DefaultIdPath;
      public IRequestContext Request;
      public DevOpsConnection Connection;
      public EvdeFen.Sql.SqlParser Parser;
      public DataRow2 Settings;
      public IOperationSettings OpSettings;
      public string TableName;
      public EvdeFen.Sql.TableInfo TableInfo;
      public string Url;
      public string Operation;
      public string ResultPath;
      public QueryBuilder QueryBuilder;
      public AuthenticatedConnectorBase Connector;
      public ITypeRegistry TypeRegistry;
      public EvdeFen.Sql.ILogger Logger;


      public virtual void Execute(IRequestContext context)
      {
         Request = context;
         Connection = (DevOpsConnection) context.GetObject("connection");
         Parser = (EvdeFen.Sql.SqlParser) context.GetObject("query");
         Settings = context.CreateRow();
         StringUtil.CopyValues(context.GetSettings(), Settings, false);
         // Without a parsed statement, or for a listing (sys_tablecolumns...), the table name comes from the "tablename" setting.
         TableName = ((string.ReferenceEquals(Parser, null) || string.ReferenceEquals(Parser.GetStatement(), null) || ColumnLister.IsMetadataQuery(context)) ? Settings.GetValue("tablename") : Parser.GetStatement().GetTableName());
         // InitializeComponents must run before RegisterTypes and Connector.Initialize, because
         // both skip their work when the hook has left TypeRegistry or Connector null.
         this.InitializeComponents();
         RegisterTypes();
         if (string.ReferenceEquals(OpSettings, null))
         {
            OpSettings = new IOperationSettings();
         }
         if (!string.ReferenceEquals(Connector, null))
         {
            Connector.Initialize(Request, Connection, Settings);
         }
         // Stored procedures and metadata listings skip query building. Any other statement type
         // that IsSupportedStatement rejects stops Execute with an error before the response paths
         // are set.
         if (!string.ReferenceEquals(Parser, null) && !Parser.IsStoredProcedure() && !ColumnLister.IsMetadataQuery(Request))
         {
            if (IsSupportedStatement(Parser.GetStatementType()))
            {
               BuildQuery();
            }
            else
            {
               throw global::ConnectorException.Create("Generic Core", "The SQL statement '{0}' is not supported.", new string[] { ColumnLister.GetStatementName(Parser.GetStatementType()) });
            }
         }
         Settings.SetValue("_op", Request.GetParameters().GetValue("_op"));
         // The static paths are read only here, so values a subclass assigns before calling
         // base.Execute are the ones recorded in Settings.
         StringUtil.SetResponsePaths(Settings, ErrorMessagePath, ErrorCodePath, DefaultResultPaths, DefaultCountPaths, DefaultPagingPath, DefaultFilterPaths, DefaultSortPaths, DefaultIdPath);
         // Logger is assigned last, so it is still null while InitializeComponents and BuildQuery
         // run.
         this.Logger = Connection.GetLogger();
      }

      /// <summary>
      /// Loads the column metadata of TableName into TableMetadata. It then gives QueryBuilder the
      /// statement, those columns, the statement's own table name and its type. Execute calls it
      /// only when Parser is set, which the Parser.GetStatement calls rely on.
      /// </summary>
      public virtual void BuildQuery()
      {
         TableMetadata = ColumnLister.GetColumns(Connection, TableName);
         if (!string.ReferenceEquals(this.QueryBuilder, null))
         {
            this.QueryBuilder.SetStatement(Parser.GetStatement());
            this.QueryBuilder.SetColumns(TableMetadata);
            this.QueryBuilder.SetTableName(Parser.GetStatement().GetTableName());
            this.QueryBuilder.SetStatementType(Parser.GetStatementType());
         }
      }

      /// <summary>
      /// Serializes column conditions into a request body; the argument must be a CacheDictionary
      /// of string to ColumnCondition, or the cast throws. For format "xml" in any letter case,
      /// names and values go to the builder as they are. Otherwise they are written as JSON:
      /// columns with other:aggregate are written as arrays, and the rest are typed from the
      /// column's data type with Default as the fallback.
      /// </summary>
      public virtual string BuildPayload(object conditions,string format)
      {
         JsonBuilder xmlBuilder = new JsonBuilder();
         JsonWriter jsonWriter = new JsonWriter();
         bool isXml = StringUtil.EqualsIgnoreCase("xml", format);
         Enumerator2 keys = ((CacheDictionary<string, ColumnCondition>) conditions).GetKeyEnumerator();
         while (keys.HasNext())
         {
            ColumnCondition condition;
            condition = ((CacheDictionary<string, ColumnCondition>) conditions).Get((string) keys.Next());
            if (isXml)
            {
               xmlBuilder.Add(condition.GetName(), condition.GetValue());
            }
            else
            {
               if (!StringUtil.IsNullOrEmpty(condition.GetColumnInfo().GetExtraInfo("other:aggregate")))
               {
                  jsonWriter.Write(condition.GetName(), condition.GetValue(), TypeMap<ColumnValueType>.Array);
               }
               else
               {
                  jsonWriter.Write(condition.GetName(), condition.GetValue(), ColumnLister.ToValueType(condition.GetColumnInfo().GetDataType(), TypeMap<ColumnValueType>.Default));
               }
            }
         }
         return isXml ? xmlBuilder.ToString() : jsonWriter.ToString();
      }

      /// <summary>
      /// Accepts SELECT, INSERT, UPDATE and DELETE; every other type returns false, which makes
      /// Execute throw.
      /// </summary>
      public virtual bool IsSupportedStatement(EvdeFen.Sql.StatementType type)
      {
         bool supported;
         switch (type)
         {
            case EvdeFen.Sql.StatementType.SELECT:
            case EvdeFen.Sql.StatementType.INSERT:
            case EvdeFen.Sql.StatementType.UPDATE:
               supported = true;
               break;
            default:
               supported = type == EvdeFen.Sql.StatementType.DELETE;
               break;
         }
         return supported;
      }

      /// <summary>
      /// The settings are stored on the request as the "OpSettings" attribute before the call. A
      /// null sink selects Invoke; otherwise InvokeWithResults receives the sink.
      /// </summary>
      public void ApplyOpSettings(IOperation operation,DataRow2 input,IResultSink sink,IOperationSettings settings)
      {
         Request.SetAttribute("OpSettings", settings);
         if (string.ReferenceEquals(sink, null))
         {
            Request.Invoke(operation, input);
         }
         else
         {
            Request.InvokeWithResults(operation, input, sink);
         }
      }

      /// <summary>
      /// Uses the same attribute step as ApplyOpSettings, but returns the rows from Request.Query
      /// directly.
      /// </summary>
      public DataRow2[] FetchRows(IOperation operation,DataRow2 input,IOperationSettings settings)
      {
         Request.SetAttribute("OpSettings", settings);
         return Request.Query(operation, input);
      }

      /// <summary>
      /// Replaces any existing registrations of the two extended types, and does nothing when the
      /// subclass left TypeRegistry unset.
      /// </summary>
      protected internal virtual void RegisterTypes()
      {
         if (!string.ReferenceEquals(TypeRegistry, null))
         {
            TypeRegistry.Register(typeof(ExtendedValueType), TypeRegistryOptions.RegistrationMode.Replace);
            TypeRegistry.Register(typeof(ExtendedTableType), TypeRegistryOptions.RegistrationMode.Replace);
         }
      }

      public virtual void InitializeComponents()
      {
      }
      /// <summary>
      /// Filled only by BuildQuery, so it stays empty for stored procedures and metadata listings.
      /// </summary>
      public ColumnGroup TableMetadata = new ColumnGroup();
      public string Filter = "";
      protected internal ItemList<DataRow2> Rows = new ItemList<DataRow2>();

   }
}

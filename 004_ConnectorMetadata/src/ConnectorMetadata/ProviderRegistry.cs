/*
 * ProviderRegistry holds process-wide setup for the connector. Its static constructor fills the
 * option builder, maps operation keys to command types, and registers the Excel SQL dialect and
 * the RTF custom type. CreateDataAccess builds a stack of data-access layers around a connection.
 */
using System;using System.Text;using System.Collections;using System.Collections.Generic;using System.Collections.Specialized;using System.Net;using System.Security;using System.Security.Cryptography;using System.ComponentModel;using System.IO;using System.Data;using System.Data.SqlTypes;using System.Data.Common; using EvdeFen.Sql;using System.Globalization;
namespace ConnectorMetadata
{
 internal class ProviderRegistry {
/// <summary>
/// Maps each operation key to the command type that runs it; filled in the static constructor.
/// </summary>
public static KeyValueMap<string,System.Type>typeRegistry=new KeyValueMap<string,System.Type>();
public static KeyValueMap<string,System.Type>fallbackTypeRegistry;

static ProviderRegistry()
{

fallbackTypeRegistry=null;



// Static field initializers run before the static constructor body, so the null initializer on
// dbOptionBuilder does not undo this assignment.
dbOptionBuilder=new EvdeFen.Sql.DbOptionBuilder(
);


// ExecuteOperationCommand reads this option to write cells and mappings under internal column
// names.
dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.UseInternalName,true);

dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.SortTables,false);

dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.ReportsGMTTime,false);





dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.NormalizationOptions,EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);

dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.ExcelFile_URI,new string[]{"ExcelFile","URI"});
dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.IsBulkModeSupport,true);

dbOptionBuilder.Config(
EvdeFen.Sql.DbOptions.UseOAuth,"*"
);

dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken,true
);

dbOptionBuilder.Config(EvdeFen.Sql.DbOptions.ResetSchemaCacheOnDDL,true);

typeRegistry.Put("MELMETRO.EXCELOPS.OPEN",typeof(OpenFileOperation));

typeRegistry.Put("MELMETRO.EXCELOPS.CLOSE",typeof(CloseFileOperation));

typeRegistry.Put("MELMETRO.EXCELOPS.GET",typeof(FastQueryCommand));

typeRegistry.Put("MELMETRO.EXCELOPS.CREATE",typeof(CreateFileOperation));

typeRegistry.Put("MELMETRO.EXCELADOOPS.CREATE",typeof(ExcelCreateTableCommand));

typeRegistry.Put("MELMETRO.EXCELADOOPS.DROP",typeof(ExcelDropTableCommand));

typeRegistry.Put("MELMETRO.EXCELADOOPS.EXECUTEOPERATION",typeof(ExecuteOperationCommand));

typeRegistry.Put("MELMETRO.EXCELADOOPS.TESTCONNECTION",typeof(TestConnectionCommand));

typeRegistry.Put("MELMETRO.EXCELADOOPS.CLOSECONNECTION",typeof(ExcelSelectCommand));

typeRegistry.Put("MELMETRO.EXCELADOOPS.LISTTABLES",typeof(ListTablesCommand));

typeRegistry.Put("MELMETRO.EXCELADOOPS.LISTCOLUMNS",typeof(ListColumnsCommand));

typeRegistry.Put("MELMETRO.EXCELADOOPS.SELECT",typeof(SelectCommand));

typeRegistry.Put("MELMETRO.UTILADOOPS.CLOUDOAUTH",typeof(CloudOAuthOperation));

// Because this runs in the static constructor, the dialect and RTF type are registered the first
// time any static member of this class is used, such as dbOptionBuilder.
EvdeFen.Sql.SqlParser.RegisterDialectProcessor(new ExcelDialect());


TypeDefinitionRegistry.Register(new CustomTypeDefinition("RTF",16,1,1));
}

public static
EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection a,EvdeFen.Sql.DataAccessOptions b){
// With EnhancedQuery, an EnhancedQueryAccess layer sits between ResultAccess and SchemaAccess;
// otherwise ResultAccess wraps SchemaAccess directly. In both cases ConnectionAccess is the
// innermost layer and is given a null inner layer.
return(b==EvdeFen.Sql.DataAccessOptions.EnhancedQuery)?new DataAccessWrapper(a,new ResultAccess(a,new EnhancedQueryAccess(a,new SchemaAccess(a,new ConnectionAccess(a,null))))):new DataAccessWrapper(a,new ResultAccess(a,new SchemaAccess(a,new ConnectionAccess(a,null))));}
public static EvdeFen.Sql.DbOptionBuilder dbOptionBuilder=null;}}

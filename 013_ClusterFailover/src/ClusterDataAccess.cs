/*
 * Keeps a SQL data-access object working when a cluster node fails. ForwardingDataAccess forwards
 * each IDataAccess call to InnerDataAccess, either directly or, when an invoker is set, as a bound
 * delegate passed to DelegateInvoker.Invoke. ClusterDataAccess installs a FailoverInvoker that
 * catches failures, lets the ClusterConnection handle them, resyncs transaction state and retries.
 * Connect, TestConnection and BeginTransaction run their own retry loops, and an inTransaction
 * flag stops the invoker from retrying inside a transaction. ClusterConnection2 wraps a
 * ConnectionContext, turns comma-separated Server and Port values into lists that enable
 * clustering, and decides in ShouldFailover whether an error should move the connection to another
 * reachable server.
 */
namespace Cluster.Failover {

/// <summary>
/// Base for wrappers that pass every IDataAccess call on to InnerDataAccess. A subclass must assign
/// InnerDataAccess before any call, because every method dereferences it. It may also set invoker.
/// </summary>
internal abstract class ForwardingDataAccess : EvdeFen.Sql.IDataAccess {

/// <summary>
/// The wrapped data access that every forwarded call lands on. Each delegate is bound to this
/// instance when the call is made.
/// </summary>
protected internal EvdeFen.Sql.IDataAccess InnerDataAccess;

/// <summary>
/// Connection of the wrapped data access. ClusterDataAccess reads its logger through it.
/// </summary>
protected internal EvdeFen.Sql.IDataConnection InnerConnection;

/// <summary>
/// When this is null, calls go straight to InnerDataAccess. When it is set, each call is packed
/// into a delegate and an argument array and run by Invoke, which may retry it.
/// </summary>
protected DelegateInvoker invoker;

/// <summary>
/// Sets up invoker for the subclass. ClusterDataAccess calls it at the end of its constructor,
/// after the inner objects are assigned.
/// </summary>
public abstract void Initialize();

/// <summary>
/// Hands back the wrapped data access so callers can reach the next layer of the chain.
/// </summary>
public EvdeFen.Sql.IDataAccess GetNext() {
EvdeFen.Sql.IDataAccess next = InnerDataAccess;
return next;
}

/// <summary>
/// Pattern used by every value-returning call: the delegate is bound to the inner method, Invoke
/// returns object, and the result is cast or unboxed back to the interface's return type.
/// </summary>
public int GetIsolationLevel() {
GetIsolationLevelHandler handler;
int result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetIsolationLevelHandler(InnerDataAccess.GetIsolationLevel);
// Parameterless calls pass null as the argument array, which DynamicInvoke accepts for methods
// with no parameters.
result = (int) this.invoker.Invoke(handler, null);
} else {
result = InnerDataAccess.GetIsolationLevel();
}
return result;
}

public bool GetAutoCommit() {
GetAutoCommitHandler handler;
bool result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetAutoCommitHandler(InnerDataAccess.GetAutoCommit);
result = (bool) this.invoker.Invoke(handler, null);
} else {
result = InnerDataAccess.GetAutoCommit();
}
return result;
}

public EvdeFen.Sql.CatalogInfo[] GetCatalogs() {
GetCatalogsHandler handler;
EvdeFen.Sql.CatalogInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetCatalogsHandler(InnerDataAccess.GetCatalogs);
result = (EvdeFen.Sql.CatalogInfo[]) this.invoker.Invoke(handler, null);
} else {
result = InnerDataAccess.GetCatalogs();
}
return result;
}

/// <summary>
/// Arguments are packed into an object array in the same order as the delegate's parameters,
/// because Invoke hands them positionally to DynamicInvoke.
/// </summary>
public EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
GetSchemasHandler handler;
EvdeFen.Sql.SchemaInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetSchemasHandler(InnerDataAccess.GetSchemas);
DelegateInvoker target = this.invoker;
 GetSchemasHandler call = handler;
object[] args = new object[1];
 args[0] = catalog;
 result = (EvdeFen.Sql.SchemaInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetSchemas(catalog);
}
return result;
}

/// <summary>
/// The four filters, including the tableTypes array, go into args in declaration order. A different
/// order would bind them to the wrong parameters.
/// </summary>
public EvdeFen.Sql.TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) {
GetTablesHandler handler;
EvdeFen.Sql.TableInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetTablesHandler(InnerDataAccess.GetTables);
DelegateInvoker target = this.invoker;
 GetTablesHandler call = handler;
object[] args = new object[4];
 args[0] = catalog;
 args[1] = schema;
 args[2] = table;
 args[3] = tableTypes;
 result = (EvdeFen.Sql.TableInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetTables(catalog, schema, table, tableTypes);
}
return result;
}

public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
GetColumnsHandler handler;
EvdeFen.Sql.ColumnInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetColumnsHandler(InnerDataAccess.GetColumns);
DelegateInvoker target = this.invoker;
 GetColumnsHandler call = handler;
object[] args = new object[3];
 args[0] = catalog;
 args[1] = schema;
 args[2] = table;
 result = (EvdeFen.Sql.ColumnInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetColumns(catalog, schema, table);
}
return result;
}

public EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
GetPrimaryKeysHandler handler;
EvdeFen.Sql.PrimaryKeyInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetPrimaryKeysHandler(InnerDataAccess.GetPrimaryKeys);
DelegateInvoker target = this.invoker;
 GetPrimaryKeysHandler call = handler;
object[] args = new object[3];
 args[0] = catalog;
 args[1] = schema;
 args[2] = table;
 result = (EvdeFen.Sql.PrimaryKeyInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetPrimaryKeys(catalog, schema, table);
}
return result;
}

/// <summary>
/// keyType is boxed into args[3] and unboxed again when DynamicInvoke binds it to the int
/// parameter.
/// </summary>
public EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
GetForeignKeysHandler handler;
EvdeFen.Sql.ForeignKeyInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetForeignKeysHandler(InnerDataAccess.GetForeignKeys);
DelegateInvoker target = this.invoker;
 GetForeignKeysHandler call = handler;
object[] args = new object[4];
 args[0] = catalog;
 args[1] = schema;
 args[2] = table;
 args[3] = keyType;
 result = (EvdeFen.Sql.ForeignKeyInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetForeignKeys(catalog, schema, table, keyType);
}
return result;
}

public EvdeFen.Sql.IndexInfo[] GetIndexes(string catalog, string schema, string table) {
GetIndexesHandler handler;
EvdeFen.Sql.IndexInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetIndexesHandler(InnerDataAccess.GetIndexes);
DelegateInvoker target = this.invoker;
 GetIndexesHandler call = handler;
object[] args = new object[3];
 args[0] = catalog;
 args[1] = schema;
 args[2] = table;
 result = (EvdeFen.Sql.IndexInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetIndexes(catalog, schema, table);
}
return result;
}

public EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
GetProcedureParametersHandler handler;
EvdeFen.Sql.SpParameterInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetProcedureParametersHandler(InnerDataAccess.GetProcedureParameters);
DelegateInvoker target = this.invoker;
 GetProcedureParametersHandler call = handler;
object[] args = new object[3];
 args[0] = catalog;
 args[1] = schema;
 args[2] = procedure;
 result = (EvdeFen.Sql.SpParameterInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetProcedureParameters(catalog, schema, procedure);
}
return result;
}

public EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
GetProceduresHandler handler;
EvdeFen.Sql.SpInfo[] result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new GetProceduresHandler(InnerDataAccess.GetProcedures);
DelegateInvoker target = this.invoker;
 GetProceduresHandler call = handler;
object[] args = new object[3];
 args[0] = catalog;
 args[1] = schema;
 args[2] = procedure;
 result = (EvdeFen.Sql.SpInfo[]) target.Invoke(call, args);
} else {
result = InnerDataAccess.GetProcedures(catalog, schema, procedure);
}
return result;
}

/// <summary>
/// FailoverInvoker also calls this on its owner to rebuild a statement after a failed prepare or
/// execute.
/// </summary>
public EvdeFen.Sql.IDataStatement CreateStatement(EvdeFen.Sql.SQLQuery query) {
CreateStatementHandler handler;
EvdeFen.Sql.IDataStatement result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new CreateStatementHandler(InnerDataAccess.CreateStatement);
DelegateInvoker target = this.invoker;
 CreateStatementHandler call = handler;
object[] args = new object[1];
 args[0] = query;
 result = (EvdeFen.Sql.IDataStatement) target.Invoke(call, args);
} else {
result = InnerDataAccess.CreateStatement(query);
}
return result;
}

/// <summary>
/// Under FailoverInvoker, a failure here can close args[0] and replace it with a new statement, so
/// the retry runs against that new statement rather than the one the caller passed.
/// </summary>
public EvdeFen.Sql.PreparedResult PrepareQuery(EvdeFen.Sql.IDataStatement statement) {
PrepareQueryHandler handler;
EvdeFen.Sql.PreparedResult result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new PrepareQueryHandler(InnerDataAccess.PrepareQuery);
DelegateInvoker target = this.invoker;
 PrepareQueryHandler call = handler;
object[] args = new object[1];
 args[0] = statement;
 result = (EvdeFen.Sql.PreparedResult) target.Invoke(call, args);
} else {
result = InnerDataAccess.PrepareQuery(statement);
}
return result;
}

/// <summary>
/// The statement sits in args[0] because that is the slot FailoverInvoker replaces on failover.
/// parameters and mode are reused unchanged on the retry.
/// </summary>
public EvdeFen.Sql.IResultSet ExecuteQuery(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters, int mode) {
ExecuteQueryHandler handler;
EvdeFen.Sql.IResultSet result;
bool direct = this.invoker == null;
if (!direct) {
 handler = new ExecuteQueryHandler(InnerDataAccess.ExecuteQuery);
DelegateInvoker target = this.invoker;
 ExecuteQueryHandler call = handler;
object[] args = new object[3];
 args[0] = statement;
 args[1] = parameters;
 args[2] = mode;
 result = (EvdeFen.Sql.IResultSet) target.Invoke(call, args);
} else {
result = InnerDataAccess.ExecuteQuery(statement, parameters, mode);
}
return result;
}

/// <summary>
/// Virtual so that ClusterDataAccess can replace it with its own failover loop.
/// </summary>
public virtual void TestConnection() {
TestConnectionHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new TestConnectionHandler(InnerDataAccess.TestConnection);
this.invoker.Invoke(handler, null);
} else {
InnerDataAccess.TestConnection();
}
}

public virtual void Connect() {
ConnectHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new ConnectHandler(InnerDataAccess.Connect);
this.invoker.Invoke(handler, null);
} else {
InnerDataAccess.Connect();
}
}

/// <summary>
/// Calls the inner Disconnect directly and never through invoker, so a failing disconnect here is
/// not retried.
/// </summary>
public virtual void Disconnect() {
InnerDataAccess.Disconnect();
}

public virtual void Reset() {
ResetHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new ResetHandler(InnerDataAccess.Reset);
this.invoker.Invoke(handler, null);
} else {
InnerDataAccess.Reset();
}
}

/// <summary>
/// Void calls still go through Invoke, and the object it returns is discarded.
/// </summary>
public void SetAutoCommit(bool autoCommit) {
SetAutoCommitHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new SetAutoCommitHandler(InnerDataAccess.SetAutoCommit);
DelegateInvoker target = this.invoker;
 SetAutoCommitHandler call = handler;
object[] args = new object[1];
 args[0] = autoCommit;
 target.Invoke(call, args);
} else {
InnerDataAccess.SetAutoCommit(autoCommit);
}
}

public virtual void BeginTransaction() {
BeginTransactionHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new BeginTransactionHandler(InnerDataAccess.BeginTransaction);
this.invoker.Invoke(handler, null);
} else {
InnerDataAccess.BeginTransaction();
}
}

public virtual void CommitTransaction() {
CommitTransactionHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new CommitTransactionHandler(InnerDataAccess.CommitTransaction);
this.invoker.Invoke(handler, null);
} else {
InnerDataAccess.CommitTransaction();
}
}

public virtual void RollbackTransaction() {
RollbackTransactionHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new RollbackTransactionHandler(InnerDataAccess.RollbackTransaction);
this.invoker.Invoke(handler, null);
} else {
InnerDataAccess.RollbackTransaction();
}
}

public void SetIsolationLevel(int level) {
SetIsolationLevelHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new SetIsolationLevelHandler(InnerDataAccess.SetIsolationLevel);
DelegateInvoker target = this.invoker;
 SetIsolationLevelHandler call = handler;
object[] args = new object[1];
 args[0] = level;
 target.Invoke(call, args);
} else {
InnerDataAccess.SetIsolationLevel(level);
}
}

public void CancelQuery(EvdeFen.Sql.IDataStatement statement) {
CancelQueryHandler handler;
bool direct = this.invoker == null;
if (!direct) {
 handler = new CancelQueryHandler(InnerDataAccess.CancelQuery);
DelegateInvoker target = this.invoker;
 CancelQueryHandler call = handler;
object[] args = new object[1];
 args[0] = statement;
 target.Invoke(call, args);
} else {
InnerDataAccess.CancelQuery(statement);
}
}

/// <summary>
/// Protected, so only subclasses create instances. It assigns nothing, and the fields stay null
/// until the subclass sets them.
/// </summary>
protected ForwardingDataAccess() {
}

/// <summary>
/// Each private delegate type mirrors one IDataAccess signature. It must match its target exactly,
/// both for binding the method group and for DynamicInvoke argument binding.
/// </summary>
private delegate void CommitTransactionHandler() ;

private delegate void SetIsolationLevelHandler(int level) ;

private delegate void BeginTransactionHandler() ;

private delegate void RollbackTransactionHandler() ;

private delegate void CancelQueryHandler(EvdeFen.Sql.IDataStatement statement) ;

private delegate EvdeFen.Sql.ColumnInfo[] GetColumnsHandler(string catalog, string schema, string table) ;

private delegate void ConnectHandler() ;

private delegate EvdeFen.Sql.TableInfo[] GetTablesHandler(string catalog, string schema, string table, string[] tableTypes) ;

private delegate bool GetAutoCommitHandler() ;

private delegate void SetAutoCommitHandler(bool autoCommit) ;

private delegate EvdeFen.Sql.SpParameterInfo[] GetProcedureParametersHandler(string catalog, string schema, string procedure) ;

private delegate void TestConnectionHandler() ;

private delegate EvdeFen.Sql.IDataStatement CreateStatementHandler(EvdeFen.Sql.SQLQuery query) ;

private delegate EvdeFen.Sql.IndexInfo[] GetIndexesHandler(string catalog, string schema, string table) ;

private delegate EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeysHandler(string catalog, string schema, string table) ;

private delegate EvdeFen.Sql.SpInfo[] GetProceduresHandler(string catalog, string schema, string procedure) ;

private delegate EvdeFen.Sql.PreparedResult PrepareQueryHandler(EvdeFen.Sql.IDataStatement statement) ;

private delegate int GetIsolationLevelHandler() ;

private delegate EvdeFen.Sql.CatalogInfo[] GetCatalogsHandler() ;

private delegate EvdeFen.Sql.IResultSet ExecuteQueryHandler(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters, int mode) ;

private delegate void ResetHandler() ;

private delegate EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeysHandler(string catalog, string schema, string table, int keyType) ;

private delegate EvdeFen.Sql.SchemaInfo[] GetSchemasHandler(string catalog) ;

}

/// <summary>
/// Cluster-aware data access. On top of the forwarding base it tracks connection state, tracks open
/// transactions and runs failover loops. It also exposes the relational extensions when the inner
/// object supports them.
/// </summary>
internal class ClusterDataAccess : ForwardingDataAccess, EvdeFen.Sql.IRelationalDataAccess  {

/// <summary>
/// Coordinator that unwraps errors, handles failures and manages channels. FailoverInvoker reaches
/// it through its owner.
/// </summary>
private ClusterConnection clusterConnection;

/// <summary>
/// Registers itself on the cluster connection before calling Initialize. Initialize must run last,
/// because FailoverInvoker captures InnerDataAccess and InnerConnection as they are at that moment.
/// </summary>
public ClusterDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess innerAccess, ClusterConnection clusterConnection) {
InnerConnection = connection;
InnerDataAccess = innerAccess;
this.clusterConnection = clusterConnection;
clusterConnection.dataAccess = this;
Initialize();
}

/// <summary>
/// Holds one of StateDisconnected, StateConnected or StateReady. It starts at 0, which is
/// Disconnected, because an int field defaults to zero.
/// </summary>
private int state;

/// <summary>
/// True from a successful BeginTransaction until a successful commit or rollback, or until a
/// channel resync clears it. While it is true, FailoverInvoker rethrows instead of retrying, so a
/// failure inside a transaction reaches the caller.
/// </summary>
private bool inTransaction;

/// <summary>
/// Isolation level read from the inner access at the end of a successful Connect.
/// </summary>
private int isolationLevel;

/// <summary>
/// Replaces the null base invoker with a FailoverInvoker, so every forwarded call not overridden
/// here gets retry-on-failure behaviour.
/// </summary>
public override void Initialize() {
this.invoker = new FailoverInvoker(this, InnerDataAccess, InnerConnection);
}

/// <summary>
/// When the state is not Disconnected, this tests the live connection and fails over on error. When
/// it is Disconnected, it runs a full Connect and then Disconnect in a finally block, so the check
/// leaves the state Disconnected again even if Connect throws.
/// </summary>
public override void TestConnection() {
System.Exception failure;
bool disconnected = this.state == StateDisconnected;
if (!disconnected) {
while (true) {
try {
 InnerDataAccess.TestConnection();
 break;
} catch (System.Exception ex) {
 // A null from UnwrapException marks an error that should not fail over, so the original exception
 // is rethrown with its stack intact.
 failure = this.clusterConnection.UnwrapException(ex);
 if (failure == null) {
throw ;
}
 this.clusterConnection.HandleFailure(failure, "testConnection");
 // HandleFailure may have moved to another channel, so transaction state is brought in line before
 // the loop tests again.
 OnChannelSwitched();
}
}
}else
{
try {
 Connect();
} finally {
 Disconnect();
}
}
}

/// <summary>
/// Brings the wrapper to Ready, looping until state equals StateReady and retrying after each
/// failure the cluster connection accepts. Example: if the inner Connect succeeds (state 1) but
/// GetIsolationLevel throws, the retry skips Connect and only re-reads the level.
/// </summary>
public override void Connect() {
System.Exception failure;
bool hasCluster = !(this.clusterConnection == null);
if (!hasCluster) {
// A missing cluster connection is reported as a configuration error before any channel is opened.
throw new ClusterConfigException(LogCategory, "The instance of ClusterManager cannot be empty.");
}
// The cluster connection is initialised and its default channel opened before the first inner
// connect attempt.
this.clusterConnection.Initialize();
this.clusterConnection.OpenDefaultChannel();
while (this.state != StateReady) {
try {
 if (this.state == StateDisconnected) {
 // Calls the inner object directly rather than through the invoker, so failures are handled by
 // this loop alone and not also by FailoverInvoker.
 InnerDataAccess.Connect();
this.state = StateConnected;
}
this.isolationLevel = InnerDataAccess.GetIsolationLevel();
 // A freshly connected session starts with no open transaction.
 inTransaction = false;
this.state = StateReady;
} catch (System.Exception ex) {
 failure = this.clusterConnection.UnwrapException(ex);
 if (failure == null) {
throw ;
}
 this.clusterConnection.HandleFailure(failure, "connect");
}
}
}

/// <summary>
/// The finally block runs whether or not the inner disconnect throws, so state returns to
/// Disconnected and CloseAllChannels is called either way. A failure is logged at level 1 and then
/// rethrown.
/// </summary>
public override void Disconnect() {
try {
 try {
 InnerDataAccess.Disconnect();
} catch (System.Exception ex) {
 Log(1, LogCategory, StringHelper2.Format("Failed to execute method disconnect, error message: {0}", StringHelper2.GetMessage(ex)));
throw ;
}
}finally
{
this.state = StateDisconnected;
this.clusterConnection.CloseAllChannels();
}
}

/// <summary>
/// Goes straight to the inner object, bypassing invoker and any failover.
/// </summary>
public override void Reset() {
InnerDataAccess.Reset();
}

/// <summary>
/// Retries until the inner BeginTransaction succeeds. inTransaction is set only after success, so
/// during the retries FailoverInvoker still treats calls as outside a transaction.
/// </summary>
public override void BeginTransaction() {
System.Exception failure;
while (true) {
try {
 InnerDataAccess.BeginTransaction();
 inTransaction = true;
 break;
} catch (System.Exception ex) {
 failure = this.clusterConnection.UnwrapException(ex);
 if (failure == null) {
throw ;
}
 this.clusterConnection.HandleFailure(failure, "beginTransaction");
 OnChannelSwitched();
}
}
}

/// <summary>
/// A commit failure is logged at level 5 and rethrown with no retry. On success the flag is cleared
/// before SwitchAfterCommit, and OnChannelSwitched then syncs transaction state on whichever
/// channel is now current.
/// </summary>
public override void CommitTransaction() {
try {
 InnerDataAccess.CommitTransaction();
} catch (System.Exception ex) {
 Log(5, LogCategory, StringHelper2.Format("Failed to commit transaction, error message: {0}", StringHelper2.GetMessage(ex)));
throw ex;
}
 inTransaction = false;
this.clusterConnection.SwitchAfterCommit();
 OnChannelSwitched();
}

/// <summary>
/// Failures are logged and rethrown, as with commit. Unlike commit, a successful rollback clears
/// inTransaction but asks for no channel switch.
/// </summary>
public override void RollbackTransaction() {
try {
 InnerDataAccess.RollbackTransaction();
} catch (System.Exception ex) {
 Log(5, LogCategory, StringHelper2.Format("Failed to rollback transaction, error message: {0}", StringHelper2.GetMessage(ex)));
throw ex;
}
 inTransaction = false;
}

/// <summary>
/// Loops until the current channel reports its transaction state as current. Each pass re-reads the
/// channel because HandleFailure may change it. inTransaction is cleared before
/// UpdateTransactionState, so the flag stays false even when the update throws and the loop goes
/// round again.
/// </summary>
private void OnChannelSwitched() {
System.Exception failure;
while (true) {
TransportChannel channel = this.clusterConnection.GetCurrentChannel();
if (channel.IsTransactionStateCurrent()) {
break;
}
try {
 inTransaction = false;
 channel.UpdateTransactionState();
 break;
} catch (System.Exception ex) {
 failure = this.clusterConnection.UnwrapException(ex);
 if (failure == null) {
throw ;
}
 // The switch itself succeeded and only the follow-up state update failed. That is logged at level
 // 1 before the failure is handled.
 Log(1, LogCategory, StringHelper2.Format("Switch successfully, but failed to update the transaction status, error message: {0}", StringHelper2.GetMessage(failure)));
 this.clusterConnection.HandleFailure(failure, "onChannelSwitched");
}
}
}

/// <summary>
/// Messages are dropped when the inner connection has no logger.
/// </summary>
private void Log(int level, string category, string message) {
bool noLogger = InnerConnection.GetLogger() == null;
if (!noLogger) {
 InnerConnection.GetLogger().Log(level, category, message);
}
}

/// <summary>
/// Relational calls go straight to the inner object, with no invoker and no failover. When the
/// inner object lacks IRelationalDataAccess, the result is null.
/// </summary>
public EvdeFen.Sql.IResultSet GetRelationalCatalogs(string catalog) {
EvdeFen.Sql.IResultSet result;
bool notRelational = !((object)InnerDataAccess is EvdeFen.Sql.IRelationalDataAccess);
if (!notRelational) {
result = ((EvdeFen.Sql.IRelationalDataAccess)((object)InnerDataAccess)).GetRelationalCatalogs(catalog);
}else
{
result = null;
}
return result;
}

public EvdeFen.Sql.IResultSet GetRelationalUsers(string user) {
EvdeFen.Sql.IResultSet result;
bool notRelational = !((object)InnerDataAccess is EvdeFen.Sql.IRelationalDataAccess);
if (!notRelational) {
result = ((EvdeFen.Sql.IRelationalDataAccess)((object)InnerDataAccess)).GetRelationalUsers(user);
}else
{
result = null;
}
return result;
}

/// <summary>
/// Does nothing when the inner object is not relational.
/// </summary>
public void ChangeCatalog(string catalog) {
bool notRelational = !((object)InnerDataAccess is EvdeFen.Sql.IRelationalDataAccess);
if (!notRelational) {
((EvdeFen.Sql.IRelationalDataAccess)((object)InnerDataAccess)).ChangeCatalog(catalog);
}
}

/// <summary>
/// Values for the state field. Connect moves upward through them, and Disconnect sets the state
/// back to 0.
/// </summary>
private static readonly int StateDisconnected = 0;

private static readonly int StateConnected = 1;

private static readonly int StateReady = 2;

/// <summary>
/// Category passed to every log call from this wrapper and from its invoker.
/// </summary>
private static readonly string LogCategory = "Cluster";

/// <summary>
/// Runs each forwarded call and, outside a transaction, keeps retrying it. Before each retry the
/// cluster connection has handled the failure and transaction state has been resynced.
/// </summary>
internal sealed class FailoverInvoker : DelegateInvoker {

private ClusterDataAccess owner;

private EvdeFen.Sql.IDataAccess dataAccess;

private EvdeFen.Sql.IDataConnection connection;

public FailoverInvoker(ClusterDataAccess owner, EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.IDataConnection connection) {
this.owner = owner;
 this.dataAccess = dataAccess;
 this.connection = connection;
}

/// <summary>
/// Each pass runs the delegate and, on success, returns its result. A failure is rethrown when
/// inside a transaction or when UnwrapException returns null. Otherwise the failure is handled and
/// state resynced. For prepare and execute, the statement in args[0] is also replaced. Every other
/// call is retried with its original arguments.
/// </summary>
public override object Invoke(System.Delegate method, object[] args) {
object result = null;
System.Exception failure;
string methodName;
bool isQuery;
while (true) {
try {
 // DynamicInvoke wraps exceptions thrown by the target method in TargetInvocationException.
 // UnwrapException is handed that wrapper exactly as caught.
 result = method.DynamicInvoke(args);
 break;
} catch (System.Exception ex) {
 if (owner.inTransaction) {
throw ;
}
 failure = owner.clusterConnection.UnwrapException(ex);
 if (failure == null) {
throw ex;
}
 // The name of the bound interface method, such as "PrepareQuery". The case-insensitive comparison
 // below matches it against "prepareQuery".
 methodName = method.Method.Name;
 owner.clusterConnection.HandleFailure(failure, methodName);
 owner.OnChannelSwitched();
 isQuery = StringHelper2.EqualsIgnoreCase(methodName, "prepareQuery") || StringHelper2.EqualsIgnoreCase(methodName, "executeQuery");
if (isQuery) {
 // The old statement is closed first. A close failure is only logged at level 3, so it cannot stop
 // the retry.
 if (args[0] is EvdeFen.Sql.IDataStatement) {
try {
 ((EvdeFen.Sql.IDataStatement)args[0]).Close();
} catch (System.Exception closeError) {
 if (connection.GetLogger() != null) {
 connection.GetLogger().Log(3, ClusterDataAccess.LogCategory, StringHelper2.Format("Failed to close current statement, error message: {0}", StringHelper2.GetMessage(closeError)));
}
}
 // The replacement is built from the old statement's query through owner.CreateStatement, which
 // itself goes through this invoker. Writing it into args means the next DynamicInvoke receives
 // the new statement.
 args[0] = owner.CreateStatement(((EvdeFen.Sql.IDataStatement)args[0]).GetQuery());
}else
{
// A prepare or execute call whose first argument is not a statement cannot be rebuilt, so it fails
// here instead of being retried.
throw new System.Exception(StringHelper2.Format("Invalid method name: {0}", methodName));
}
}
}
}
return result;
}

}

}

/// <summary>
/// Strategy for running a forwarded call. It gets the bound delegate and its positional arguments
/// (null for parameterless calls) and returns the delegate's result as object. ForwardingDataAccess
/// ignores that result for void calls.
/// </summary>
internal abstract class DelegateInvoker {

public abstract object Invoke(System.Delegate method, object[] args) ;

protected DelegateInvoker() {
}

}

/// <summary>
/// Connection context wrapper that adds server lists and failover decisions. Almost every member
/// forwards to innerContext. The exceptions are the Server and Port properties, GetFlags,
/// GetErrorInfo and the event callbacks.
/// </summary>
internal class ClusterConnection2 : ConnectionContext, EvdeFen.Sql.IDataConnection, IClusterNode, IConnectionFailureHandler  {

private ConnectionContext innerContext;

public ClusterConnection2(ConnectionContext innerContext) {
this.innerContext = innerContext;
}

/// <summary>
/// Position in servers, and in ports when that list is set, of the server in use. Only SwitchServer
/// moves it.
/// </summary>
private int serverIndex;

/// <summary>
/// Set to true once Server or Port receives more than one comma-separated value. Nothing in this
/// class sets it back to false.
/// </summary>
private bool clusterEnabled;

/// <summary>
/// Set only when Port was given several values. Otherwise it is null and the single Port stays in
/// innerContext.
/// </summary>
private ChannelList<string> ports;

private ChannelList<string> servers;

/// <summary>
/// Set by OnDisconnect and cleared after a successful switch. It lets ShouldFailover act on a
/// dropped connection even when the error it receives does not look retryable.
/// </summary>
private System.Exception lastDisconnectError;

/// <summary>
/// Returns false while clustering is off. Otherwise it walks the InnerException chain from error. A
/// RetryableException anywhere, or a FatalException while the original error's message contains
/// "actively refused", leads to SwitchServer. Failing both, a pending retryable disconnect error
/// leads to a switch; otherwise the result is false.
/// </summary>
public bool ShouldFailover(System.Exception error, EvdeFen.Sql.IDataAccess dataAccess) {
System.Exception current;
string message;
bool result;
bool enabled = clusterEnabled;
if (!enabled) {
 result = false;
}else
{
current = error;
while (current != null && !((object)current is RetryableException)) {
if ((object)current is FatalException) {
// The message checked is that of the outer error, lowercased, not the message of the link being
// visited.
message = error.Message.ToLower();
if (message.Contains("actively refused")) {
break;
}
}
current = current.InnerException;
}
if (current != null) {
 result = SwitchServer(error, dataAccess);
}else
{
if (this.lastDisconnectError != null && (object)this.lastDisconnectError is RetryableException) {
 result = SwitchServer(this.lastDisconnectError, dataAccess);
}else
{
 result = false;
}
}
}
return result;
}

public string GetCatalogName() {
string result = innerContext.GetCatalogName();
return result;
}

public string GetSchemaName() {
string result = innerContext.GetSchemaName();
return result;
}

public DevOpsConnector.ItemList<string> ListConnectionPropertyNames() {
DevOpsConnector.ItemList<string> result = innerContext.ListConnectionPropertyNames();
return result;
}

public EvdeFen.Sql.IDataAccess GetDataAccess() {
EvdeFen.Sql.IDataAccess result = innerContext.GetDataAccess();
return result;
}

public EvdeFen.Sql.IDataAccess GetRawDataAccess() {
EvdeFen.Sql.IDataAccess result = innerContext.GetRawDataAccess();
return result;
}

public ConnectionOptions GetOptions() {
ConnectionOptions result = innerContext.GetOptions();
return result;
}

public DataAccessOptions2 GetAccessOptions(bool flag) {
DataAccessOptions2 result = innerContext.GetAccessOptions(flag);
return result;
}

public CommandOptions GetCommandOptions() {
CommandOptions result = innerContext.GetCommandOptions();
return result;
}

/// <summary>
/// While clustering is on, Server and Port are answered from the lists at the current serverIndex (a
/// single Port from the inner context), so each new connect or test reaches the selected server.
/// </summary>
public string GetConnectionProperty(string name) {
string result;
bool notServer = !clusterEnabled || !StringHelper2.EqualsIgnoreCase(name, "Server");
if (!notServer) {
 result = servers.GetItem(serverIndex);
}else
{
 bool notPort = !clusterEnabled || ports == null || !StringHelper2.EqualsIgnoreCase(name, "Port");
if (!notPort) {
 result = ports.GetItem(serverIndex);
}else
{
 result = innerContext.GetConnectionProperty(name);
}
}
return result;
}

public object GetOptionValue(EvdeFen.Sql.DbOptions option) {
object result = innerContext.GetOptionValue(option);
return result;
}

public bool GetBoolOption(string name, bool defaultValue) {
bool result = innerContext.GetBoolOption(name, defaultValue);
return result;
}

public int GetIntOption(string name, int defaultValue) {
int result = innerContext.GetIntOption(name, defaultValue);
return result;
}

public string GetStringOption(EvdeFen.Sql.DbOptions option, string defaultValue) {
string result = innerContext.GetStringOption(option, defaultValue);
return result;
}

public bool GetBoolOptionByDb(EvdeFen.Sql.DbOptions option, bool defaultValue) {
bool result = innerContext.GetBoolOptionByDb(option, defaultValue);
return result;
}

public int GetIntOptionByDb(EvdeFen.Sql.DbOptions option, int defaultValue) {
int result = innerContext.GetIntOptionByDb(option, defaultValue);
return result;
}

public bool IsOptionSet(string name) {
bool result = innerContext.IsOptionSet(name);
return result;
}

public string GetDatabaseName() {
string result = innerContext.GetDatabaseName();
return result;
}

public string[] GetOptionValues(EvdeFen.Sql.DbOptions option, string[] defaultValues) {
string[] result = innerContext.GetOptionValues(option, defaultValues);
return result;
}

public EvdeFen.Sql.SourceDataTimeFormats GetDateTimeFormats() {
EvdeFen.Sql.SourceDataTimeFormats result = innerContext.GetDateTimeFormats();
return result;
}

public TypeMapping GetCatalogTypeMapping() {
TypeMapping result = innerContext.GetCatalogTypeMapping();
return result;
}

public TypeMapping GetSchemaTypeMapping() {
TypeMapping result = innerContext.GetSchemaTypeMapping();
return result;
}

/// <summary>
/// Example: Server "a,b" gives servers [a,b], turns clustering on and returns without touching
/// innerContext. Server "a" has one part and falls through to innerContext unchanged, as does every
/// other property name. Port is handled the same way with ports.
/// </summary>
public void SetConnectionProperty(string name, string value) {
string[] parts;
int index;
bool notServer = !StringHelper2.EqualsIgnoreCase(name, "Server");
if (!notServer) {
 // Splits on commas into non-empty parts. A value with only one part is not treated as a list.
 parts = StringHelper2.SplitNonEmpty(value, true, ",");
if (parts.Length > 1) {
 servers = new ChannelList<string>();
for (index = 0; index < parts.Length; index++) {
servers.Add(parts[index]);
}
if (!clusterEnabled && servers.GetCount() > 0) {
 clusterEnabled = true;
}
return;
}
}else
{
 bool notPort = !StringHelper2.EqualsIgnoreCase(name, "Port");
if (!notPort) {
 parts = StringHelper2.SplitNonEmpty(value, true, ",");
if (parts.Length > 1) {
 ports = new ChannelList<string>();
for (index = 0; index < parts.Length; index++) {
ports.Add(parts[index]);
}
if (!clusterEnabled && ports.GetCount() > 0) {
 clusterEnabled = true;
}
return;
}
}
}
 innerContext.SetConnectionProperty(name, value);
}

public EvdeFen.Sql.CatalogInfo[] GetCatalogs() {
EvdeFen.Sql.CatalogInfo[] result = innerContext.GetCatalogs();
return result;
}

public EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
EvdeFen.Sql.SchemaInfo[] result = innerContext.GetSchemas(catalog);
return result;
}

public EvdeFen.Sql.TableInfo[] GetTables(string catalog, string schema, string table) {
EvdeFen.Sql.TableInfo[] result = innerContext.GetTables(catalog, schema, table);
return result;
}

public EvdeFen.Sql.TableInfo[] GetViews(string catalog, string schema, string view) {
EvdeFen.Sql.TableInfo[] result = innerContext.GetViews(catalog, schema, view);
return result;
}

public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
EvdeFen.Sql.ColumnInfo[] result = innerContext.GetColumns(catalog, schema, table);
return result;
}

public EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
EvdeFen.Sql.SpInfo[] result = innerContext.GetProcedures(catalog, schema, procedure);
return result;
}

public EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
EvdeFen.Sql.SpParameterInfo[] result = innerContext.GetProcedureParameters(catalog, schema, procedure);
return result;
}

public object GetDbOption(EvdeFen.Sql.DbOptions option) {
object result = innerContext.GetDbOption(option);
return result;
}

public EvdeFen.Sql.FormulaEvaluationContext GetFormulaContext() {
EvdeFen.Sql.FormulaEvaluationContext result = innerContext.GetFormulaContext();
return result;
}

public EvdeFen.Sql.IFormulaBuilder GetFormulaBuilder() {
EvdeFen.Sql.IFormulaBuilder result = innerContext.GetFormulaBuilder();
return result;
}

public void RegisterFunction(EvdeFen.Sql.IFunction function) {
 innerContext.RegisterFunction(function);
}

public EvdeFen.Sql.IFunctionResolver GetFunctionResolver(EvdeFen.Sql.SqlStatement statement) {
EvdeFen.Sql.IFunctionResolver result = innerContext.GetFunctionResolver(statement);
return result;
}

public EvdeFen.Sql.IQueryEvaluation GetQueryEvaluation() {
EvdeFen.Sql.IQueryEvaluation result = innerContext.GetQueryEvaluation();
return result;
}

public EventSink GetEventSink() {
EventSink result = innerContext.GetEventSink();
return result;
}

public object GetService(System.Type serviceType) {
object result = innerContext.GetService(serviceType);
return result;
}

public void ReportEvent(string source, int code, string message, string detail) {
 innerContext.ReportEvent(source, code, message, detail);
}

public void OnReset() {
}

public void OnNotify(string source, string message, string detail) {
}

public StringIndexMap<string, ColumnMetadataCollection> GetStatementResults(EvdeFen.Sql.SqlStatement statement) {
StringIndexMap<string, ColumnMetadataCollection> result = innerContext.GetStatementResults(statement);
return result;
}

public TransactionInfo GetTransactionInfo() {
TransactionInfo result = innerContext.GetTransactionInfo();
return result;
}

/// <summary>
/// Always reports no flags.
/// </summary>
public uint GetFlags() {
uint result = 0u;
return result;
}

public IDataSource GetEndpoint() {
IDataSource result = innerContext.GetEndpoint();
return result;
}

public void Flush() {
}

/// <summary>
/// Always returns null, with no error details.
/// </summary>
public ErrorInfo GetErrorInfo() {
ErrorInfo result = null;
return result;
}

public ChannelList<string> GetPropertyValues(string name) {
ChannelList<string> result = innerContext.GetPropertyValues(name);
return result;
}

public EvdeFen.Sql.ILogger GetLogger() {
EvdeFen.Sql.ILogger result = innerContext.GetLogger();
return result;
}

/// <summary>
/// The message, data and status callbacks here are empty. Among them only OnDisconnect records
/// anything.
/// </summary>
public void OnMessage(int code, string message) {
}

public void OnMessageDetail(string source, int code, string message) {
}

public void OnData(byte[] data, bool last) {
}

/// <summary>
/// Every disconnect, whatever its code, is recorded as retryable so that the next ShouldFailover
/// call can switch servers.
/// </summary>
public void OnDisconnect(int code, string message) {
 this.lastDisconnectError = new RetryableException("ClusterConnection", "Connection disconnected.");
}

public void OnError(int code, string message) {
}

public void OnClose() {
}

public void OnPacket(byte[] data, string source, string target, string type, bool[] flags) {
}

public void OnInfo(string message) {
}

/// <summary>
/// Round-robin search. Starting at the slot after serverIndex, it sets serverIndex and runs
/// dataAccess.TestConnection once for each other server, stopping at the first success. With 3
/// servers and serverIndex 0, it tries 1, then 2, and stops when next reaches 3. If all fail,
/// serverIndex stays on the last server tried and the result is false.
/// </summary>
private bool SwitchServer(System.Exception cause, EvdeFen.Sql.IDataAccess dataAccess) {
bool switched = false;
int start = serverIndex;
int next = start + 1;
SegmentBuilder message;
string server, port;
EvdeFen.Sql.ILogger logger;
bool result, proceed;
while(true)
{
 // The loop stops once next wraps back to the starting slot, so the current server is never
 // retested. With one server, nothing is tried.
 proceed = !(next % servers.GetCount() == start % servers.GetCount());
if (!proceed) {
break;
}
serverIndex = next % servers.GetCount();
next++;
try {
 // Any exception from the test simply moves the search on to the next candidate.
 dataAccess.TestConnection();
} catch (System.Exception) {
continue;
}
 switched = true;
 message = new SegmentBuilder();
 server = servers.GetItem(serverIndex);
 // When a ports list is set, it is indexed with the same serverIndex as servers, so both lists are
 // expected to have matching lengths; otherwise the single Port value is used.
 port = GetConnectionProperty("Port");
 message.AppendValue("Switch to Server [").AppendValue(server).AppendValue(":").AppendValue(port).AppendValue("], caused by [").AppendValue(StringHelper2.GetMessage(cause)).AppendValue("]");
 logger = innerContext.GetLogger();
 proceed = logger == null;
if (!proceed) {
 // The switch message names the new server, its port and the cause, and is logged at level 2.
 logger.Log(2, "[ |Q-Id]\t[INFO|Connec] Cluster", message.ToString(), "INFO", "Connec");
}
break;
}
 // A successful switch clears the remembered disconnect so that it cannot trigger another switch.
 proceed = !switched;
if (!proceed) {
 this.lastDisconnectError = null;
}
 result = switched;
return result;
}

public void OnStatus(string message, int code) {
}

public void OnFailure(System.Exception error, int code) {
}

}

}

/*
 * Wraps a data-access object so that, when a cluster connection is attached, a failed call can be
 * retried once on a reconnected link, and otherwise passes calls straight through.
 * ClusterConnection reads the switch settings and the primary and alternate server addresses from
 * its connection context, builds one transport channel per distinct address, and opens the first
 * one. After a failure, or after a commit in load-balancing mode, it moves to a channel picked by
 * one of three SwitchStrategy subclasses. The strategies share a refresh step that lifts expired
 * blocks and throws when no channel is usable. AlternateServerParser turns a comma-separated
 * server list into addresses and accepts both bracketed and unbracketed IPv6 hosts. Initialize has
 * to run before OpenDefaultChannel, and OpenDefaultChannel has to run before any switch, because
 * both of those steps dereference the channel array and the current channel.
 */
using System;
using EvdeFen.Sql;
namespace Cluster.Failover
{
    /// <summary>
    /// Every member forwards to the wrapped object. When a cluster is set, one retry is allowed per
    /// call, so a second failure during the retry reaches the caller unchanged.
    /// </summary>
    internal class FailoverDataAccess : IDataAccess, EvdeFen.Sql.IRelationalDataAccess
    {
        /// <summary>
        /// All calls end up on this object. Failover reconnects it in place through Disconnect and
        /// Connect; it is never replaced by another instance.
        /// </summary>
        private EvdeFen.Sql.IDataAccess inner;
        /// <summary>
        /// When this is null, most members skip the try block and call inner directly. When it is
        /// set, its ShouldFailover decides for each exception whether a retry happens.
        /// </summary>
        private ClusterConnection2 cluster;
        public FailoverDataAccess(IDataAccess inner, ClusterConnection2 cluster)
        {
            this.inner = inner;
            this.cluster = cluster;
        }
        /// <summary>
        /// Hands back the wrapped object itself, so a caller can bypass the failover handling in
        /// this class.
        /// </summary>
        public IDataAccess GetNext()
        {
            EvdeFen.Sql.IDataAccess result = inner;
            return result;
        }
        /// <summary>
        /// Shows the pattern most members below follow: call inner inside try; if
        /// ShouldFailover(ex, inner) agrees, call Disconnect, then Connect, then make one retry
        /// whose exception, if any, escapes; if it refuses, the first exception is rethrown.
        /// </summary>
        public int GetIsolationLevel()
        {
            int result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetIsolationLevel();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        // The old link is dropped before Connect, so the retry runs over a
                        // connection made after the failure.
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetIsolationLevel();
                        return result;
                    }
                    // Reached only when the cluster refuses failover for this exception; the error
                    // from the first attempt goes to the caller.
                    throw ex;
                }
            }
            else
            {
                result = inner.GetIsolationLevel();
            }
            return result;
        }
        /// <summary>
        /// Follows the same retry shape; after a failover the value returned is the one read from
        /// the reconnected link.
        /// </summary>
        public bool GetAutoCommit()
        {
            bool result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetAutoCommit();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetAutoCommit();
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetAutoCommit();
            }
            return result;
        }
        /// <summary>
        /// Takes no arguments, so the retry repeats exactly the same request.
        /// </summary>
        public CatalogInfo[] GetCatalogs()
        {
            CatalogInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetCatalogs();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetCatalogs();
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetCatalogs();
            }
            return result;
        }
        /// <summary>
        /// The catalog filter is passed unchanged to both the first attempt and the retry.
        /// </summary>
        public SchemaInfo[] GetSchemas(string catalog)
        {
            SchemaInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetSchemas(catalog);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetSchemas(catalog);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetSchemas(catalog);
            }
            return result;
        }
        /// <summary>
        /// All four filters, including the same tableTypes array reference, go unchanged to both
        /// attempts.
        /// </summary>
        public TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes)
        {
            TableInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetTables(catalog, schema, table, tableTypes);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetTables(catalog, schema, table, tableTypes);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetTables(catalog, schema, table, tableTypes);
            }
            return result;
        }
        /// <summary>
        /// Column metadata, using the same three filters on both attempts.
        /// </summary>
        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            ColumnInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetColumns(catalog, schema, table);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetColumns(catalog, schema, table);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetColumns(catalog, schema, table);
            }
            return result;
        }
        /// <summary>
        /// Index metadata, using the same once-only retry after a reconnect.
        /// </summary>
        public IndexInfo[] GetIndexes(string catalog, string schema, string table)
        {
            IndexInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetIndexes(catalog, schema, table);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetIndexes(catalog, schema, table);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetIndexes(catalog, schema, table);
            }
            return result;
        }
        /// <summary>
        /// Procedure metadata, with the procedure name filter passed through unchanged.
        /// </summary>
        public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            SpInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetProcedures(catalog, schema, procedure);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetProcedures(catalog, schema, procedure);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetProcedures(catalog, schema, procedure);
            }
            return result;
        }
        /// <summary>
        /// Parameter metadata for procedures that match the three filters, retried once after a
        /// reconnect.
        /// </summary>
        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            SpParameterInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetProcedureParameters(catalog, schema, procedure);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetProcedureParameters(catalog, schema, procedure);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetProcedureParameters(catalog, schema, procedure);
            }
            return result;
        }
        public IDataStatement CreateStatement(SQLQuery query)
        {
            IDataStatement result;
            // Unlike the other methods, this one checks inner rather than cluster and returns null
            // when inner is null. Without a cluster, the catch rethrows the error without retrying.
            if (inner != null)
            {
                try
                {
                    result = inner.CreateStatement(query);
                }
                catch (Exception ex)
                {
                    if (cluster != null && cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.CreateStatement(query);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                // A null inner gives a null statement instead of an exception, so callers of this
                // method must check for null.
                result = null;
            }
            return result;
        }
        /// <summary>
        /// When failover happens, the statement tied to the failed link is closed and a replacement
        /// is built through this class's CreateStatement. Building that replacement can fail over
        /// once more on its own, and only then is the prepare retried.
        /// </summary>
        public PreparedResult PrepareQuery(IDataStatement statement)
        {
            PreparedResult result;
            if (cluster != null)
            {
                try
                {
                    result = inner.PrepareQuery(statement);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        statement.Close();
                        // The replacement statement lives only in this local parameter; the
                        // caller's reference to the statement is not updated.
                        statement = CreateStatement(statement.GetQuery());
                        result = inner.PrepareQuery(statement);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.PrepareQuery(statement);
            }
            return result;
        }
        /// <summary>
        /// The parameters and maxRows are reused unchanged for the retry, which runs on a statement
        /// rebuilt the same way as in PrepareQuery.
        /// </summary>
        public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int maxRows)
        {
            IResultSet result;
            if (cluster != null)
            {
                try
                {
                    result = inner.ExecuteQuery(statement, parameters, maxRows);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        statement.Close();
                        statement = CreateStatement(statement.GetQuery());
                        result = inner.ExecuteQuery(statement, parameters, maxRows);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.ExecuteQuery(statement, parameters, maxRows);
            }
            return result;
        }
        /// <summary>
        /// Unlike most members, the failover branch here disconnects and then tests again without
        /// calling Connect.
        /// </summary>
        public void TestConnection()
        {
            if (cluster != null)
            {
                try
                {
                    inner.TestConnection();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.TestConnection();
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.TestConnection();
            }
        }
        /// <summary>
        /// If the first Connect fails and the cluster accepts the error, Disconnect runs and then
        /// Connect is called a second time; an error from that second Connect escapes.
        /// </summary>
        public void Connect()
        {
            if (cluster != null)
            {
                try
                {
                    inner.Connect();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.Connect();
            }
        }
        /// <summary>
        /// Has no failover handling, only a null check on inner; an error from inner.Disconnect
        /// reaches the caller.
        /// </summary>
        public void Disconnect()
        {
            if (inner != null)
            {
                inner.Disconnect();
            }
        }
        /// <summary>
        /// Checks inner for null in both branches, which most members here do not do.
        /// </summary>
        public void Reset()
        {
            if (cluster != null)
            {
                try
                {
                    if (inner != null)
                    {
                        inner.Reset();
                    }
                }
                catch (Exception ex)
                {
                    // After Disconnect, this retry calls Reset without reconnecting. Note that
                    // Reset passes straight through when no cluster is attached.
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Reset();
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else if (inner != null)
            {
                inner.Reset();
            }
        }
        /// <summary>
        /// After a reconnect, the same value is applied again to the new link.
        /// </summary>
        public void SetAutoCommit(bool autoCommit)
        {
            if (cluster != null)
            {
                try
                {
                    inner.SetAutoCommit(autoCommit);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        inner.SetAutoCommit(autoCommit);
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.SetAutoCommit(autoCommit);
            }
        }
        /// <summary>
        /// The retry opens the transaction on the reconnected link; nothing in this method replays
        /// work done earlier.
        /// </summary>
        public void BeginTransaction()
        {
            if (cluster != null)
            {
                try
                {
                    inner.BeginTransaction();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        inner.BeginTransaction();
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.BeginTransaction();
            }
        }
        /// <summary>
        /// The retry sends the commit over the reconnected link; nothing here restarts the
        /// transaction or replays its statements first.
        /// </summary>
        public void CommitTransaction()
        {
            if (cluster != null)
            {
                try
                {
                    inner.CommitTransaction();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        inner.CommitTransaction();
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.CommitTransaction();
            }
        }
        /// <summary>
        /// Same shape as CommitTransaction; the retried rollback runs on the reconnected link.
        /// </summary>
        public void RollbackTransaction()
        {
            if (cluster != null)
            {
                try
                {
                    inner.RollbackTransaction();
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        inner.RollbackTransaction();
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.RollbackTransaction();
            }
        }
        /// <summary>
        /// The level is passed through as a raw int; this method does not check its range.
        /// </summary>
        public void SetIsolationLevel(int level)
        {
            if (cluster != null)
            {
                try
                {
                    inner.SetIsolationLevel(level);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        inner.SetIsolationLevel(level);
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.SetIsolationLevel(level);
            }
        }
        /// <summary>
        /// The retry passes the same statement object that the first attempt used.
        /// </summary>
        public void CancelQuery(IDataStatement statement)
        {
            if (cluster != null)
            {
                try
                {
                    inner.CancelQuery(statement);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        inner.CancelQuery(statement);
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                inner.CancelQuery(statement);
            }
        }
        /// <summary>
        /// Returns null whenever inner does not implement IRelationalDataAccess. In the cluster
        /// branch, such an inner skips the body of the try and falls through to the final return.
        /// </summary>
        public IResultSet GetRelationalCatalogs(string pattern)
        {
            if (cluster != null)
            {
                try
                {
                    if (inner is EvdeFen.Sql.IRelationalDataAccess)
                    {
                        // The cast is safe because of the type check just above; inner is the same
                        // object on every path, so the check after a reconnect gives the same
                        // answer.
                        return ((EvdeFen.Sql.IRelationalDataAccess)inner).GetRelationalCatalogs(pattern);
                    }
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        if (inner is EvdeFen.Sql.IRelationalDataAccess)
                        {
                            return ((EvdeFen.Sql.IRelationalDataAccess)inner).GetRelationalCatalogs(pattern);
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                if (inner is EvdeFen.Sql.IRelationalDataAccess)
                {
                    return ((EvdeFen.Sql.IRelationalDataAccess)inner).GetRelationalCatalogs(pattern);
                }
            }
            // Reached whenever inner lacks the relational interface, whether or not a cluster is
            // attached.
            return null;
        }
        /// <summary>
        /// Mirrors GetRelationalCatalogs, including returning null for an inner that is not
        /// relational.
        /// </summary>
        public IResultSet GetRelationalUsers(string pattern)
        {
            if (cluster != null)
            {
                try
                {
                    if (inner is EvdeFen.Sql.IRelationalDataAccess)
                    {
                        return ((EvdeFen.Sql.IRelationalDataAccess)inner).GetRelationalUsers(pattern);
                    }
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        if (inner is EvdeFen.Sql.IRelationalDataAccess)
                        {
                            return ((EvdeFen.Sql.IRelationalDataAccess)inner).GetRelationalUsers(pattern);
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                if (inner is EvdeFen.Sql.IRelationalDataAccess)
                {
                    return ((EvdeFen.Sql.IRelationalDataAccess)inner).GetRelationalUsers(pattern);
                }
            }
            return null;
        }
        /// <summary>
        /// Has neither a cluster check nor failover; for an inner that is not relational it does
        /// nothing.
        /// </summary>
        public void ChangeCatalog(string catalog)
        {
            if (inner is EvdeFen.Sql.IRelationalDataAccess)
            {
                ((EvdeFen.Sql.IRelationalDataAccess)inner).ChangeCatalog(catalog);
            }
        }
        /// <summary>
        /// Primary-key metadata, retried once on the reconnected link.
        /// </summary>
        public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
        {
            PrimaryKeyInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetPrimaryKeys(catalog, schema, table);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetPrimaryKeys(catalog, schema, table);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetPrimaryKeys(catalog, schema, table);
            }
            return result;
        }
        /// <summary>
        /// keyType is forwarded unchanged on both attempts; it is not interpreted here.
        /// </summary>
        public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType)
        {
            ForeignKeyInfo[] result;
            if (cluster != null)
            {
                try
                {
                    result = inner.GetForeignKeys(catalog, schema, table, keyType);
                }
                catch (Exception ex)
                {
                    if (cluster.ShouldFailover(ex, inner))
                    {
                        inner.Disconnect();
                        inner.Connect();
                        result = inner.GetForeignKeys(catalog, schema, table, keyType);
                        return result;
                    }
                    throw ex;
                }
            }
            else
            {
                result = inner.GetForeignKeys(catalog, schema, table, keyType);
            }
            return result;
        }
    }
    /// <summary>
    /// Subclasses decide how a channel descriptor is made and what happens when the active channel
    /// changes. This base class keeps the channel array and the current channel. connectionContext
    /// and dataAccess are not assigned anywhere shown, so a subclass must set them before
    /// Initialize and OpenDefaultChannel use them.
    /// </summary>
    internal abstract class ClusterConnection
    {
        protected internal ConnectionContext connectionContext;
        protected internal IDataAccess dataAccess;
        /// <summary>
        /// Index 0 holds the primary server. The remaining entries follow the alternate order, with
        /// duplicates removed.
        /// </summary>
        private TransportChannel[] channels;
        /// <summary>
        /// Stays null until OpenDefaultChannel sets it; HandleFailure and SwitchChannel dereference
        /// it.
        /// </summary>
        private TransportChannel currentChannel;
        /// <summary>
        /// After Initialize this holds exactly one of "none", "failover" or "loadBalance".
        /// </summary>
        private string switchMode;
        private SwitchStrategy switchStrategy;
        private bool replication;
        private int masterSize;
        /// <summary>
        /// Called once for each distinct address during Initialize.
        /// </summary>
        protected internal abstract ChannelDescriptor CreateChannel(string host, int port);
        /// <summary>
        /// On the first open, previous is null.
        /// </summary>
        protected internal abstract void NotifyChannelChanged(IDataAccess access, ChannelDescriptor previous, ChannelDescriptor current);
        /// <summary>
        /// Parses every setting case-insensitively and then builds the channel array. It throws
        /// when the server or port is missing, or when the port is negative.
        /// </summary>
        public void Initialize()
        {
            string modeSetting = connectionContext.GetConnectionProperty("SwitchMode");
            if (StringHelper2.EqualsIgnoreCase(modeSetting, "none"))
            {
                switchMode = "none";
            }
            else
            {
                if (StringHelper2.EqualsIgnoreCase(modeSetting, "failover"))
                {
                    switchMode = "failover";
                }
                else
                {
                    if (StringHelper2.EqualsIgnoreCase(modeSetting, "loadBalance"))
                    {
                        switchMode = "loadBalance";
                    }
                    else
                    {
                        // Any value that matches none of the three names selects failover.
                        switchMode = "failover";
                    }
                }
            }
            string strategySetting = connectionContext.GetConnectionProperty("SwitchStrategy");
            if (StringHelper2.EqualsIgnoreCase(strategySetting, "sequence"))
            {
                switchStrategy = new SequenceSwitchStrategy();
            }
            else
            {
                if (StringHelper2.EqualsIgnoreCase(strategySetting, "random"))
                {
                    switchStrategy = new RandomSwitchStrategy();
                }
                else
                {
                    if (StringHelper2.EqualsIgnoreCase(strategySetting, "bestResponse"))
                    {
                        switchStrategy = new BestResponseSwitchStrategy();
                    }
                    else
                    {
                        // Any unrecognised strategy name falls back to sequence.
                        switchStrategy = new SequenceSwitchStrategy();
                    }
                }
            }
            string replicationSetting = connectionContext.GetConnectionProperty("Replication");
            if (StringHelper2.EqualsIgnoreCase(replicationSetting, "true"))
            {
                replication = true;
            }
            else
            {
                if (StringHelper2.EqualsIgnoreCase(replicationSetting, "false"))
                {
                    replication = false;
                }
                else
                {
                    // Any value other than "true" leaves replication off.
                    replication = false;
                }
            }
            string masterSizeSetting = connectionContext.GetConnectionProperty("MasterSize");
            try
            {
                masterSize = StringHelper2.ToInt(masterSizeSetting, 1);
            }
            catch (Exception)
            {
                // A conversion error gives the same value of 1 as the default passed to ToInt.
                masterSize = 1;
            }
            string server = null;
            string hostSetting = connectionContext.GetConnectionProperty("host");
            if (!StringHelper2.IsNullOrEmpty(hostSetting))
            {
                server = hostSetting;
            }
            string serverSetting = connectionContext.GetConnectionProperty("server");
            if (!StringHelper2.IsNullOrEmpty(serverSetting))
            {
                // The server setting takes priority over host. For example, host "a" with server
                // "b" resolves to "b".
                server = serverSetting;
            }
            if (StringHelper2.IsNullOrEmpty(server))
            {
                throw new Exception("The server/host setting cannot be null");
            }
            string portSetting = connectionContext.GetConnectionProperty("port");
            if (StringHelper2.IsNullOrEmpty(portSetting))
            {
                throw new Exception("The port setting cannot be null");
            }
            int port = StringHelper2.ToInt(portSetting, -1);
            // A result of 0 is accepted; any negative result, including the -1 default passed
            // above, is rejected.
            if (!(port >= 0))
            {
                throw new Exception(StringHelper2.Format("The port setting '{0}' is invalid.", portSetting));
            }
            ChannelList<ServerAddress> servers = new ChannelList<ServerAddress>();
            // The primary address always goes first, so OpenDefaultChannel tries it before
            // anything else.
            servers.Add(new ServerAddress(server, port));
            string alternateServers = connectionContext.GetConnectionProperty("AlternateServers");
            if (!StringHelper2.IsNullOrEmpty(alternateServers))
            {
                // Alternates written without a port inherit the primary's port.
                AlternateServerParser parser = new AlternateServerParser(alternateServers, port);
                parser.ParseServers();
                ServerAddress[] alternates = parser.GetServers();
                for (int alternateIndex = 0; alternateIndex < alternates.Length; alternateIndex++)
                {
                    ServerAddress alternate = alternates[alternateIndex];
                    bool duplicate = false;
                    // Each alternate is compared against the list built so far, with hosts
                    // compared ignoring case and ports compared exactly. With primary db1:5000 and
                    // alternates "DB1:5000,db2,db2", the list becomes db1:5000 and db2:5000.
                    for (int serverIndex = 0; serverIndex < servers.GetCount(); serverIndex++)
                    {
                        ServerAddress existing = servers.GetItem(serverIndex);
                        if (StringHelper2.EqualsIgnoreCase(alternate.Host, existing.Host) && (alternate.Port == existing.Port))
                        {
                            duplicate = true;
                            break;
                        }
                    }
                    if (!duplicate)
                    {
                        servers.Add(alternate);
                    }
                }
            }
            TransportChannel[] created = new TransportChannel[servers.GetCount()];
            for (int index = 0; index < servers.GetCount(); index++)
            {
                // Channels are created in the same order as servers, so the indexes in the two
                // lists line up.
                created[index] = new TransportChannel(CreateChannel(servers.GetItem(index).Host, servers.GetItem(index).Port));
            }
            channels = created;
        }
        /// <summary>
        /// Records the error in the strategy first, so that a strategy finding no usable channel
        /// throws this error rather than NoChannelAvailableException. In mode none the error is
        /// simply rethrown. Otherwise the failed channel is closed, with any close error only
        /// reported through OnStatus, and then a new channel is selected and switched to.
        /// </summary>
        public void HandleFailure(Exception error, string method)
        {
            switchStrategy.SetLastError(error);
            TransportChannel failed = currentChannel;
            if (!StringHelper2.EqualsIgnoreCase(switchMode, "none"))
            {
                try
                {
                    failed.Close();
                }
                catch (Exception closeError)
                {
                    connectionContext.OnStatus(StringHelper2.FormatArgs("Failed to close current channel, error message: {0}", new[] { StringHelper2.GetMessage(closeError) }), 3);
                }
                connectionContext.OnStatus(StringHelper2.FormatArgs("Failed to execute method {0}, trying to do failover switch, error message: {1}", new[] { method, StringHelper2.GetMessage(error) }), 1);
                // If selection throws, SwitchChannel is never reached and currentChannel stays the
                // failed, closed channel.
                SwitchChannel(this.SelectNextChannel(currentChannel));
            }
            else
            {
                throw error;
            }
        }
        /// <summary>
        /// Called after a commit. Only loadBalance mode switches here, and the current channel is
        /// not closed first. Sequence moves on to the next usable channel, while random and
        /// bestResponse may return the same channel again.
        /// </summary>
        public void SwitchAfterCommit()
        {
            if (StringHelper2.EqualsIgnoreCase(switchMode, "loadBalance"))
            {
                connectionContext.OnStatus("Commit successfully, trying to do load balancing switch", 1);
                SwitchChannel(this.SelectNextChannel(currentChannel));
            }
        }
        /// <summary>
        /// Returns a channel that was already open or that has been opened here. If opening fails,
        /// the channel is closed and selection recurses with it as the previous channel, so
        /// sequence order moves past it. The only exits are a successful open, an already-open
        /// pick, or an exception from the strategy.
        /// </summary>
        private TransportChannel SelectNextChannel(TransportChannel previous)
        {
            TransportChannel selected = switchStrategy.SelectChannel(channels, previous);
            if (selected.IsClosed())
            {
                try
                {
                    selected.Open();
                }
                catch (Exception)
                {
                    connectionContext.OnStatus("Failed to open the selected transport channel, try to select another", 3);
                    try
                    {
                        selected.Close();
                    }
                    catch (Exception closeError)
                    {
                        connectionContext.OnStatus(StringHelper2.FormatArgs("Failed to close the selected channel, error message: {0}", new[] { StringHelper2.GetMessage(closeError) }), 3);
                    }
                    selected = this.SelectNextChannel(selected);
                }
            }
            return selected;
        }
        /// <summary>
        /// Returns null until OpenDefaultChannel has run.
        /// </summary>
        public TransportChannel GetCurrentChannel()
        {
            TransportChannel channel = currentChannel;
            return channel;
        }
        /// <summary>
        /// Opens the primary channel and announces it with a null previous descriptor. Only a
        /// failure whose exception chain holds a RetryableException or FatalException leads to a
        /// switch; any other failure is rethrown with its original stack. Activate then runs on
        /// whichever channel is current at that point.
        /// </summary>
        public void OpenDefaultChannel()
        {
            currentChannel = channels[0];
            try
            {
                currentChannel.Open();
                NotifyChannelChanged(dataAccess, null, currentChannel.GetDescriptor());
            }
            catch (Exception ex)
            {
                Log(3, "Cluster", "Failed to open the default transport channel");
                Exception cause = this.UnwrapException(ex);
                if (cause != null)
                {
                    // Passes the unwrapped cause, so in mode none the caller receives that inner
                    // exception rather than the outer wrapper.
                    this.HandleFailure(cause, "initDefaultChannel");
                }
                else
                {
                    throw;
                }
            }
            // After a failover this activates the replacement channel, not channels[0].
            currentChannel.Activate();
        }
        /// <summary>
        /// Neither opens nor closes anything, so the caller must supply a channel that is ready to
        /// use. It also needs a current channel, because the previous descriptor is read from it.
        /// </summary>
        public void SwitchChannel(TransportChannel channel)
        {
            ChannelDescriptor previous = currentChannel.GetDescriptor();
            currentChannel = channel;
            NotifyChannelChanged(dataAccess, previous, channel.GetDescriptor());
        }
        /// <summary>
        /// Walks the InnerException chain from the outermost exception inward and returns the first
        /// RetryableException or FatalException. For example, a wrapper whose inner exception is a
        /// FatalException yields that FatalException; a chain holding neither type yields null.
        /// </summary>
        public Exception UnwrapException(Exception error)
        {
            Exception found = null;
            for (Exception current = error; current != null; current = current.InnerException)
            {
                if (current is RetryableException || current is FatalException)
                {
                    found = current;
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// Shuts down only channels that report open. A failure on one channel is logged and the
        /// loop goes on to the others.
        /// </summary>
        public void CloseAllChannels()
        {
            TransportChannel[] all = channels;
            for (int index = 0; index < all.Length; index++)
            {
                TransportChannel channel = all[index];
                if (channel.IsOpen())
                {
                    try
                    {
                        channel.Shutdown();
                    }
                    catch (Exception)
                    {
                        Log(3, "Cluster", "Failed to close this transport channel");
                    }
                }
            }
        }
        /// <summary>
        /// The logger is optional; when it is null, nothing is written.
        /// </summary>
        private void Log(int level, string category, string message)
        {
            if (connectionContext.GetLogger() != null)
            {
                connectionContext.GetLogger().Log(level, category, message);
            }
        }
    }
    /// <summary>
    /// A channel counts as available when IsOpen or IsClosed is true; a blocked channel is not
    /// available. Subclasses must return an available channel, or throw through RefreshChannels.
    /// </summary>
    internal abstract class SwitchStrategy
    {
        /// <summary>
        /// Set by HandleFailure and never cleared here, so it can be thrown long after the failure
        /// it describes.
        /// </summary>
        protected internal Exception lastError;
        public abstract TransportChannel SelectChannel(TransportChannel[] channels, TransportChannel current);
        public void SetLastError(Exception error)
        {
            lastError = error;
        }
        /// <summary>
        /// The list capacity comes from the refresh count. The second loop checks the states again
        /// and collects the channels that count as available.
        /// </summary>
        protected internal ChannelList<TransportChannel> GetAvailableChannels(TransportChannel[] channels)
        {
            int availableCount = RefreshChannels(channels);
            ChannelList<TransportChannel> available = new ChannelList<TransportChannel>(availableCount);
            for (int index = 0; index < channels.Length; index++)
            {
                if (channels[index].IsOpen() || channels[index].IsClosed())
                {
                    available.Add(channels[index]);
                }
            }
            return available;
        }
        /// <summary>
        /// Lifts a block only once the current time is strictly past its end; with a block ending
        /// at 1000, a time of 1000 keeps it and 1001 lifts it. An empty array or a set of
        /// all-blocked channels throws.
        /// </summary>
        protected internal int RefreshChannels(TransportChannel[] channels)
        {
            int availableCount = 0;
            for (int index = 0; index < channels.Length; index++)
            {
                if (channels[index].IsBlocked() && (TransportChannel.CurrentTime() > channels[index].GetBlockedUntil()))
                {
                    channels[index].Unblock();
                }
                if (channels[index].IsOpen() || channels[index].IsClosed())
                {
                    availableCount++;
                }
            }
            if (availableCount == 0)
            {
                if (lastError != null)
                {
                    // When every channel is unusable, the last real failure is surfaced instead of
                    // a generic error.
                    throw lastError;
                }
                throw new NoChannelAvailableException(null);
            }
            return availableCount;
        }
    }
    /// <summary>
    /// Picks channels in round-robin order, starting just after the current channel and skipping
    /// any that are not available.
    /// </summary>
    internal sealed class SequenceSwitchStrategy : SwitchStrategy
    {
        public override TransportChannel SelectChannel(TransportChannel[] channels, TransportChannel current)
        {
            RefreshChannels(channels);
            int position = -1;
            for (int index = 0; index < channels.Length; index++)
            {
                // There is no break, so the last matching index wins. A null or unknown current
                // leaves position at -1, so the search starts at index 0.
                if (channels[index] == current)
                {
                    position = index;
                }
            }
            TransportChannel selected;
            do
            {
                // With three channels, current at index 1 and index 2 blocked, the loop steps to
                // 2, skips it, and wraps to 0. The loop ends because the refresh above guaranteed
                // at least one usable channel.
                position = (position + 1) % channels.Length;
                selected = channels[position];
            } while (!selected.IsOpen() && !selected.IsClosed());

            return selected;
        }
    }
    /// <summary>
    /// Picks uniformly among the available channels, and may pick the current channel again.
    /// </summary>
    internal sealed class RandomSwitchStrategy : SwitchStrategy
    {
        public override TransportChannel SelectChannel(TransportChannel[] channels, TransportChannel current)
        {
            ChannelList<TransportChannel> available = GetAvailableChannels(channels);
            // Next(n) yields a value from 0 to n-1, and the refresh guarantees n is at least 1.
            int position = random.Next(available.GetCount());
            TransportChannel selected = available.GetItem(position);
            return selected;
        }
        /// <summary>
        /// A single Random instance is shared by every instance of this strategy.
        /// </summary>
        private static System.Random random = new System.Random();
    }
    /// <summary>
    /// Prefers the usable channel with the lowest stored non-negative response time, then confirms
    /// the choice with a fresh measurement.
    /// </summary>
    internal sealed class BestResponseSwitchStrategy : SwitchStrategy
    {
        public override TransportChannel SelectChannel(TransportChannel[] channels, TransportChannel current)
        {
            RefreshChannels(channels);
            long bestTime = long.MaxValue;
            // Negative stored times are ignored. If no channel qualifies, index 0 is used; a tie
            // keeps the earlier index.
            int bestIndex = 0;
            for (int index = 0; index < channels.Length; index++)
            {
                if (channels[index].IsOpen() || channels[index].IsClosed())
                {
                    long responseTime = channels[index].GetResponseTime();
                    // With stored times 40, -1 and 25, index 2 is chosen.
                    if ((responseTime >= 0) && (responseTime < bestTime))
                    {
                        bestTime = responseTime;
                        bestIndex = index;
                    }
                }
            }
            TransportChannel selected = channels[bestIndex];
            long measured = selected.MeasureResponseTime();
            // A non-negative measurement replaces the stored time. A negative one closes the
            // channel, ignoring any close errors, and the whole selection is repeated.
            if (measured >= 0)
            {
                selected.SetResponseTime(measured);
            }
            else
            {
                try
                {
                    selected.Close();
                }
                catch (Exception)
                {
                }
                // The current parameter plays no part in this strategy, so null is passed.
                selected = SelectChannel(channels, null);
            }
            return selected;
        }
    }
    /// <summary>
    /// An immutable host and port pair, used both for the primary server and for each parsed
    /// alternate.
    /// </summary>
    internal sealed class ServerAddress
    {
        public readonly string Host;
        public readonly int Port;
        public ServerAddress(string host, int port)
        {
            Host = host;
            Port = port;
        }
    }
    /// <summary>
    /// GetServers returns null until ParseServers has run.
    /// </summary>
    internal sealed class AlternateServerParser
    {
        private ServerAddress[] servers;
        private readonly string serverList;
        private readonly int defaultPort;
        public AlternateServerParser(string serverList, int defaultPort)
        {
            this.serverList = serverList;
            this.defaultPort = defaultPort;
        }
        /// <summary>
        /// Produces one address per comma-separated entry, empty entries included, by running a
        /// four-state scan over each entry. State 0 looks at the first character, state 1 reads a
        /// bracketed host, state 2 reads a plain host, and state 3 reads the port.
        /// </summary>
        public void ParseServers()
        {
            string[] entries = StringHelper2.Split(serverList, ",");
            servers = new ServerAddress[entries.Length];
            for (int entryIndex = 0; entryIndex < entries.Length; entryIndex++)
            {
                string entry = entries[entryIndex];
                int state = 0;
                int position = 0;
                SegmentBuilder host = new SegmentBuilder();
                SegmentBuilder port = new SegmentBuilder();
                while (position < entry.Length)
                {
                    char current = entry[position];
                    switch (state)
                    {
                        case 0:
                            // A leading '[' starts a bracketed host; any other first character
                            // begins a plain host and is kept.
                            if (current == '[')
                            {
                                state = 1;
                            }
                            else
                            {
                                state = 2;
                                host.Append(current);
                            }
                            break;
                        case 1:
                            // Everything up to ']' belongs to the host. If the closing bracket is
                            // missing, the rest of the entry becomes the host and the default port
                            // applies.
                            if (current == ']')
                            {
                                state = 3;
                            }
                            else
                            {
                                host.Append(current);
                            }
                            break;
                        case 2:
                            // A colon ends the host only if it is the last colon in the entry and
                            // the host so far has no colon. For "db2:6000" it splits. For
                            // "fe80::1" the first colon has another colon after it, the second
                            // follows a host that already contains one, so the whole string
                            // becomes the host.
                            if (current == ':')
                            {
                                bool lastColon = true;
                                for (int next = position + 1; next < entry.Length; next++)
                                {
                                    char following = entry[next];
                                    if (following == ':')
                                    {
                                        lastColon = false;
                                        break;
                                    }
                                }
                                string hostSoFar = host.ToString();
                                bool hostHasColon = hostSoFar.IndexOf(':') != -1;
                                if (lastColon && !hostHasColon)
                                {
                                    state = 3;
                                }
                                else
                                {
                                    host.Append(current);
                                }
                            }
                            else
                            {
                                host.Append(current);
                            }
                            break;
                        case 3:
                            // Colons are skipped here, which consumes the one after ']'.
                            // "[::1]:7000" and "[::1]7000" both give port 7000.
                            if (current == ':')
                            {
                                break;
                            }
                            if (char.IsDigit(current))
                            {
                                port.Append(current);
                            }
                            else
                            {
                                // Any character in the port that is neither a digit nor a colon
                                // makes the whole setting invalid.
                                throw new Exception(StringHelper2.Format("The server setting '{0}' is invalid.", entry));
                            }
                            break;
                    }
                    position++;
                }
                // "db2" gets the default port. A digit string too long for int makes int.Parse
                // throw an OverflowException.
                if (port.GetLength() > 0)
                {
                    servers[entryIndex] = new ServerAddress(host.ToString(), int.Parse(port.ToString()));
                }
                else
                {
                    servers[entryIndex] = new ServerAddress(host.ToString(), defaultPort);
                }
            }
        }
        internal ServerAddress[] GetServers()
        {
            ServerAddress[] result = servers;
            return result;
        }
    }
}

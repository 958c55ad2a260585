using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A layer of the execution chain that runs statements itself (ExecutionModel): the layer above
	/// hands it joins, statements to wrap and queries to run, and reads its connection and paging.
	/// </summary>
	internal interface ConnectionContext {
		DataConnection GetConnection();
		ContextInfo GetPageSettings();
		IDataAccess GetDataAccess();
		DataStatement WrapStatement( IDataStatement statement, SqlParser parser, QueryBindings bindings );
		IResultSource BuildJoin( SqlStatement statement, SqlTable table, JoinType joinType );
		void LogExecution( IDataStatement statement );
		IResultSet ExecuteEvaluated( DataStatement statement, QueryParameterCollection parameters, int maxRows, bool recursive );
		IResultSet ExecuteQuery( IDataStatement statement, QueryParameterCollection parameters, int maxRows );
		ConnectionOptions GetOptions();
	}
}

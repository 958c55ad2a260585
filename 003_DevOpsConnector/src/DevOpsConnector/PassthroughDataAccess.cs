/*
 * Sends a query to a stored-procedure executor, to a direct statement executor, or back to the
 * wrapped data access. The choice depends on the QueryPassthrough connection property and on the
 * table named in the query's FROM clause. ExecuteQuery is the only override here; every other call
 * reaches the wrapped implementation through ProxyIDataAccess.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal class PassthroughDataAccess: ProxyIDataAccess
    {

        public PassthroughDataAccess(IDataConnection connObj,IDataAccess impl):base(connObj,impl)
        {
        }

        // The connection handed to the constructor (ProxyIDataAccess keeps it as _connection).
        private DevOpsConnection _connObj { get { return (DevOpsConnection)_connection; } }

        /// <summary>
        /// execute Query
        /// </summary>
        /// <param name="stmt">
        /// 　ステートメント
        /// </param>
        /// <param name="paramCollection">
        /// 　クエリパラメータ
        /// </param>
        /// <param name="maxRows">
        /// 　最大行数
        /// </param>
        /// <returns>結果集合を返します</returns>
        public override IResultSet ExecuteQuery(IDataStatement stmt, QueryParameterCollection paramCollection, int maxRows)
        {
            // When StringUtil.yc on the QueryPassthrough property returns false, the connector
            // inspects the query itself. Otherwise the statement goes straight to the base
            // implementation at the end.
            if (!StringUtil.yc(_connObj.GetConnectionProperty("QueryPassthrough"), false))
            {
                var sqlQuery = stmt.GetQuery();
                SqlTable procTable = null;
                if (sqlQuery.GetQuery().GetSelect() != null)
                {
                    procTable = sqlQuery.GetQuery().GetSelect().GetTable();
                }

                // Only a function-value table named ExecSp or NativeQuery is handled specially.
                // Any other table, or a query with no SELECT part, falls through to
                // DirectStatementExecutor.
                if (procTable != null && procTable.IsFunctionValueTable())
                {
                    var procName = procTable.GetName();
                    if (StringUtil.yr(procName, "ExecSp"))
                    {
                        IProcedureExecutor execSpStatement = new ParamResolver((DevOpsConnection) _connObj);
                        execSpStatement.O(sqlQuery);
                        execSpStatement.F(paramCollection);
                        return execSpStatement.gi(maxRows);
                    }

                    if (StringUtil.yr(procName, "NativeQuery"))
                    {
                        return base.ExecuteQuery(stmt, paramCollection, maxRows);
                    }
                }

                // The executor gets the connection and the parsed query before q(1) and Hr run,
                // and HB then returns the result set. maxRows and paramCollection are not passed
                // on this path.
                DirectStatementExecutor parser = new DirectStatementExecutor();
                parser.R((DevOpsConnection)_connObj);
                parser.pB(sqlQuery.GetQuery());
                parser.q(1);
                parser.Hr();

                return parser.HB();
            }

            return base.ExecuteQuery(stmt, paramCollection, maxRows);
        }
    }
}

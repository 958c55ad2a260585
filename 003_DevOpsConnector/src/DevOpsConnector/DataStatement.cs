using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A statement the engine runs on behalf of the user's statement: it carries its own query and
	/// parameter bindings and hands everything else (connection, timeout, pass-through, close) to the
	/// statement it wraps. Yi says whether the query must be decomposed locally instead of pushed down.
	/// </summary>
	internal class DataStatement : IDataStatement {
		private readonly IDataStatement inner;
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private QueryBindings bindings;
		private bool passThrough;
		private bool forceDecompose;

		public DataStatement( IDataStatement inner, SQLQuery query, QueryBindings bindings ) {
			this.inner = inner;
			this.query = query;
			this.bindings = bindings;
			this.passThrough = inner != null && inner.GetQueryPassThrough();
		}

		public bool Yi() {
			return forceDecompose;
		}

		public void SetForceDecompose( bool value ) {
			forceDecompose = value;
		}

		public void Yx( QueryBindings bindings ) {
			this.bindings = bindings;
		}

		public QueryBindings GetBindings() {
			return bindings;
		}

		public IDataConnection GetConnection() {
			return inner == null ? null : inner.GetConnection();
		}

		public string GetUserStatementId() {
			return inner == null ? null : inner.GetUserStatementId();
		}

		public int GetTimeout() {
			return inner == null ? 0 : inner.GetTimeout();
		}

		public void SetTimeout( int timeout ) {
			if ( inner != null ) {
				inner.SetTimeout( timeout );
			}
		}

		public bool GetQueryPassThrough() {
			return passThrough;
		}

		public void SetQueryPassThrough( bool passThrough ) {
			this.passThrough = passThrough;
		}

		public SQLQuery GetQuery() {
			return query;
		}

		public void SetQuery( SQLQuery query ) {
			this.query = query;
		}

		public QueryParameterCollection GetQueryParameters() {
			return parameters ?? (inner == null ? null : inner.GetQueryParameters());
		}

		public void SetQueryParameters( QueryParameterCollection parameters ) {
			this.parameters = parameters;
		}

		public void Close() {
		}

		public void SetDisableThreading( bool disableThreading ) {
			if ( inner != null ) {
				inner.SetDisableThreading( disableThreading );
			}
		}

		public bool GetDisableThreading() {
			return inner != null && inner.GetDisableThreading();
		}
	}
}

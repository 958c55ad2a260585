using System;

namespace DevOpsConnector {
	/// <summary>
	/// What a connection's statements may skip. O: the query passes through to the service
	/// untouched (QueryPassthrough), so it is not normalized or rewritten. c: the usage counting
	/// of the licence is skipped; it never is, so the licence hooks always run.
	/// </summary>
	internal class ITypeMapper {
		private readonly DevOpsConnection connection;

		public ITypeMapper(DevOpsConnection connection) {
			this.connection = connection;
		}

		public bool O() {
			return connection != null && connection.IsQueryPassthroughEnabled();
		}

		public bool c() {
			return false;
		}
		internal dynamic a() { throw new NotImplementedException("ITypeMapper.a"); }
		internal dynamic k() { throw new NotImplementedException("ITypeMapper.k"); }
		internal dynamic n() { throw new NotImplementedException("ITypeMapper.n"); }
	}
}

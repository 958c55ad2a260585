using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every member throws NotImplementedException. This includes P, which takes a byte array, and
	/// the parameterless q and k.
	/// </summary>
	internal class CipherContext {
		internal dynamic L(params object[] args) { throw new NotImplementedException("CipherContext.L"); }
		internal dynamic T(params object[] args) { throw new NotImplementedException("CipherContext.T"); }
		internal dynamic d(params object[] args) { throw new NotImplementedException("CipherContext.d"); }
		internal dynamic w(params object[] args) { throw new NotImplementedException("CipherContext.w"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("CipherContext.y"); }
		internal dynamic q() { throw new NotImplementedException("CipherContext.q"); }
		internal dynamic P(byte[] a0) { throw new NotImplementedException("CipherContext.P"); }
		internal dynamic k() { throw new NotImplementedException("CipherContext.k"); }
	}
}

using System;

namespace cos210O {
	/// <summary>
	/// The declared parameters of a statement, read as T.
	/// </summary>
	internal class StatementParameters<T> : DeclaredProcedureParameters {
		/// <summary>The parameter at the index.</summary>
		public T s(int index) {
			return (T)y().Pw(index);
		}
	}
}

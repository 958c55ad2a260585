using System;

namespace cos210O {
	/// <summary>
	/// The parameters a stored-procedure statement declares (y), in their declared order.
	/// </summary>
	internal class DeclaredProcedureParameters {
		private readonly gBj<object> parameters = new gBj<object>();

		public gBj<object> y() {
			return parameters;
		}
	}
}

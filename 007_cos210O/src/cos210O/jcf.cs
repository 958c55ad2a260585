using System;

namespace cos210O {
	/// <summary>The affected-row count of an operation, kept on its context.</summary>
	internal static class jcf {
		public static void U(OperationContext context, int rowsAffected) {
			context.Ph("rowsaffected", rowsAffected);
		}
	}
}

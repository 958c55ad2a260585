using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// One side of a criterion as the OData translator reads it: its kind (U), its text (T), the
	/// column it names (I) and, for IN, the list of values (q).
	/// </summary>
	internal class CriterionOperand {
		public OperationHelpers.MH U;
		public string T;
		public ColumnInfo I;
		public gBj<string> q;
	}
}

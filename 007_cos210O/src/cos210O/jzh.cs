using System;

namespace cos210O {
	/// <summary>The aggregate functions the OData query builder turns into $apply.</summary>
	internal static class jzh {
		public static string[] m = { "count", "sum", "avg", "min", "max" };
	}
}

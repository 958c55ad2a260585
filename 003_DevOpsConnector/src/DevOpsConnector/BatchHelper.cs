using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every member throws NotImplementedException. T alone has a typed signature, taking a
	/// DevOpsConnection and an int.
	/// </summary>
	internal static class BatchHelper {
		internal static dynamic FormatBatchValue(params object[] args) { throw new NotImplementedException("BatchHelper.FormatBatchValue"); }
		internal static dynamic GetMaxBatchSize(params object[] args) { throw new NotImplementedException("BatchHelper.GetMaxBatchSize"); }
		internal static dynamic LogConvertedStatement(params object[] args) { throw new NotImplementedException("BatchHelper.LogConvertedStatement"); }
		internal static dynamic ResolveBatchSize(params object[] args) { throw new NotImplementedException("BatchHelper.ResolveBatchSize"); }
		internal static dynamic ToBatchValue(params object[] args) { throw new NotImplementedException("BatchHelper.ToBatchValue"); }
		internal static dynamic T(DevOpsConnection a0, int a1) { throw new NotImplementedException("BatchHelper.T"); }
	}
}

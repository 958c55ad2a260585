using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class VerticalSliceInfo {
		/// <summary>
		/// How a column slices a query: one value per query (Identity), a list of values
		/// (Column), or not at all (Skip).
		/// </summary>
		internal enum SliceType {
			Identity,
			Column,
			Skip
		}

		internal dynamic R(params object[] args) { throw new NotImplementedException("VerticalSliceInfo.R"); }
		internal dynamic b(params object[] args) { throw new NotImplementedException("VerticalSliceInfo.b"); }
		internal VerticalSliceInfo(params object[] args) { }
	}
}

using System;
using System.Collections.Generic;
using System.Data.Common;

namespace cos210O {
	/// <summary>
	/// Reads a connection string pair by pair, in the order written; quoted values are unquoted
	/// (Q() returns null after the last pair).
	/// </summary>
	internal class WI {
		private readonly List<Wf> pairs = new List<Wf>();
		private int position;

		internal WI(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			foreach (string key in builder.Keys) {
				Wf pair = new Wf();
				pair.q = key;
				pair.v = Convert.ToString(builder[key]);
				pairs.Add(pair);
			}
		}

		public Wf Q() {
			return position < pairs.Count ? pairs[position++] : null;
		}
	}
}

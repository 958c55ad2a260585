using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// The views of a data connection that a top-level SELECT is redirected to (by upper-case
	/// name), and the result information of the statements run through them (LastResultInfo).
	/// </summary>
	internal sealed class YA {
		private readonly Xv connection;
		private readonly Dictionary<string, IDataAccess> views = new Dictionary<string, IDataAccess>();

		public YA(Xv connection) {
			this.connection = connection;
		}

		/// <summary>Whether a view of that name is defined.</summary>
		public bool Q(string name) {
			return views.ContainsKey(name);
		}

		/// <summary>The data access that runs the view.</summary>
		public IDataAccess o(string name) {
			return views[name];
		}

		/// <summary>A view result starts: the previous result information is dropped.</summary>
		public void w() {
			connection.h().Remove("LastResultInfo");
		}

		/// <summary>Keeps result information on the connection under a name.</summary>
		public void R(string name, StatementResultInfo info) {
			connection.h()[name] = info;
		}
	}
}

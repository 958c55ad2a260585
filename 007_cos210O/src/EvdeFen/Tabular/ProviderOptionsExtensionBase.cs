using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Tabular {
	/// <summary>
	/// Base of the provider option sets (ProviderOptionsExtension): Initialize registers an option set per schema with
	/// H, and PS names the schema of the connection, whose set then adds to the connection's
	/// options (the query slicer, the query evaluation...).
	/// </summary>
	internal class ProviderOptionsExtensionBase {
		private readonly gcY<string, DbOptionBuilder> sets = new gcY<string, DbOptionBuilder>();
		private IDataConnection connection;
		private bool initialized;

		protected internal virtual string PS() {
			return default(string);
		}

		public virtual void Initialize() {
		}

		public IDataConnection GetDataConnection() {
			return connection;
		}

		/// <summary>Registers the option set of a schema.</summary>
		public void H(string p0, EvdeFen.Sql.DbOptionBuilder p1) {
			sets.T(Bc.hg(p0), p1);
		}

		/// <summary>The option set of the connection's schema, or null.</summary>
		internal DbOptionBuilder OptionsFor(IDataConnection dataConnection) {
			connection = dataConnection;
			if (!initialized) {
				initialized = true;
				Initialize();
			}
			string schema = PS();
			return schema == null ? null : sets.n(schema);
		}
	}
}

using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// A data access in the chain that answers the foreign keys of a table from the relations the
	/// part names (tA); every other call goes on to the next data access.
	/// </summary>
	internal class ForeignKeyDataAccessBase : ProxyIDataAccess {
		/// <summary>A relation: the column of the table, the table and column it points to.</summary>
		internal class FM {
			public readonly string FkColumn;
			public readonly string PkTable;
			public readonly string PkColumn;
			public readonly string PkSchema;
			public readonly string FkName;

			public FM(string fkColumn, string pkTable, string pkColumn, string pkSchema, string fkName) {
				FkColumn = fkColumn;
				PkTable = pkTable;
				PkColumn = pkColumn;
				PkSchema = pkSchema;
				FkName = fkName;
			}
		}

		/// <summary>The data connection.</summary>
		protected internal IDataConnection P;

		public ForeignKeyDataAccessBase(IDataConnection connection, IDataAccess next) : base(connection, next) {
			P = connection;
		}

		/// <summary>The relations of the table.</summary>
		public virtual gBj<FM> tA(string tableName) {
			return new gBj<FM>();
		}

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			List<ForeignKeyInfo> keys = new List<ForeignKeyInfo>();
			int seq = 1;
			foreach (FM relation in tA(table)) {
				keys.Add(new ForeignKeyInfo(seq++, catalog, relation.PkSchema ?? schema, relation.PkTable, relation.PkColumn, catalog, schema, table, relation.FkColumn, null, relation.FkName ?? ("FK_" + table + "_" + relation.FkColumn), 0, null));
			}
			return keys.ToArray();
		}
	}
}

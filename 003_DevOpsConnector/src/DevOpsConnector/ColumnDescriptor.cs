/*
 * Holds a column's name, query category, column info and list of names in public fields; each
 * getter and setter pair reads or writes one of those fields with no checks.
 */
using System;

namespace DevOpsConnector
{
    class ColumnDescriptor : ColumnMetadataBase
    {
        public String name = "";
        /// <summary>
        /// The category starts as BYTE_ARRAY until SetKind changes it, while columnInfo and names
        /// start null, so readers must handle null.
        /// </summary>
        public ColumnLister.QueryCategory kind = ColumnLister.QueryCategory.BYTE_ARRAY;
        public EvdeFen.Sql.ColumnInfo columnInfo = null;
        public ItemList<String> names = null;
		public string GetName()
		{
			return this.name;
		}

		public ColumnLister.QueryCategory GetKind()
		{
			return this.kind;
		}

		public EvdeFen.Sql.ColumnInfo GetColumnInfo()
		{
			return this.columnInfo;
		}

		public ItemList<string> GetNames()
		{
			return this.names;
		}

		public void SetName(string a)
		{
			this.name = a;
		}

		public void SetKind(ColumnLister.QueryCategory a)
		{
			this.kind = a;
		}

		public void SetColumnInfo(EvdeFen.Sql.ColumnInfo a)
		{
			this.columnInfo = a;
		}

		public void SetNames(ItemList<string> a)
		{
			this.names = a;
		}
	}
}

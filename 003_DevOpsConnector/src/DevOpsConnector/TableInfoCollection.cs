/*
 * Holds table metadata and supplies the table-specific behaviour of ColumnInfoMap: comparing
 * tables by catalog, schema and name, reading named properties, filtering, and raising errors for
 * bad indexes and names. IndexOfTable scans positions using the same comparison as xU.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal class TableInfoCollection: ColumnInfoMap<TableInfo>
    {
        public TableInfoCollection(TableInfo[] a) : base(a)
        {
        }

        public TableInfoCollection() : base(new TableInfo[0])
        {

        }

        public TableInfo GetTableAt(int a)
        {
            return R(a);
        }

        public TableInfo GetTableByName(string a)
        {
            return b(a);
        }

        public TableInfo[] GetAllTables()
        {
            return x.ToArray();
        }

        /// <summary>
        /// Builds a probe TableInfo from catalog a, schema e and name g, then returns the first
        /// index whose entry compares equal, or -1. An exception while reading or comparing one
        /// entry is ignored and the scan moves on.
        /// </summary>
        public int IndexOfTable(string a, string e, string g)
        {
            int l = y();
            TableInfo p = new TableInfo(a, e, g, null, null, null, false, null);
            for (int n = 0; n < l; ++n)
            {
                try
                {
                    TableInfo o = this.GetTableAt(n);
                    if (0 == this.xU(p, o))
                    {
                        return n;
                    }
                }
                catch (Exception)
                {
                }
            }
            return -1;
        }

        public override string xA(int a, string e)
        {
            return R(a).GetExtraInfo(e);
        }

        public override string xA(string a, string e)
        {
            return b(a).GetExtraInfo(e);
        }

        public override string[] xN(int a, string e)
        {
            return R(a).ListExtraInfoNames();
        }

        public override string[] pC(string a)
        {
            return b(a).ListExtraInfoNames();
        }

        /// <summary>
        /// Compares catalog, then schema, then name, returning the first non-zero result from P. If
        /// either table is null the result is 0, which IndexOfTable counts as a match.
        /// </summary>
        public override int xU(TableInfo a, TableInfo e)
        {
            if (a != null && e != null)
            {
                int v = P(a.GetCatalogName(), e.GetCatalogName());
                if (v != 0)
                {
                    return v;
                }
                v = P(a.GetSchemaName(), e.GetSchemaName());
                if (v != 0)
                {
                    return v;
                }
                return P(a.GetTableName(), e.GetTableName());
            }
            return 0;
        }

        protected internal override string pz(TableInfo a)
        {
            return a.GetTableName();
        }

        /// <summary>
        /// Property names not listed here fall back to the table name, the same value pz returns.
        /// </summary>
        protected internal override string xl(TableInfo a, string e)
        {
            if (StringUtil.yr("CatalogName", e))
            {
                return a.GetCatalogName();
            }
            if (StringUtil.yr("SchemaName", e))
            {
                return a.GetSchemaName();
            }
            if (StringUtil.yr("TableName", e))
            {
                return a.GetTableName();
            }
            if (StringUtil.yr("InternalTableName", e))
            {
                return a.GetExtraInfo("InternalTableName");
            }
            if (StringUtil.yr("TableType", e))
            {
                return a.GetTableType();
            }
            return a.GetTableName();
        }

        /// <summary>
        /// Code 1001 keeps only tables that are not hidden and ignores g and i. For a TableName
        /// test, a table whose non-empty InternalTableName passes the base test is accepted before
        /// TableName itself is tried.
        /// </summary>
        protected internal override bool f(TableInfo a, int e, string g, string i)
        {
            if (e == 1001)
            {
                return !a.GetIsHidden();
            }
            if (i != null && i.Equals("TableName"))
            {
                var internalTableName = a.GetExtraInfo("InternalTableName");
                if (internalTableName != null && internalTableName.Length > 0 && base.f(a, e, g, "InternalTableName"))
                {
                    return true;
                }
            }

            return base.f(a, e, g, i);
        }

        /// <summary>
        /// pf and pm both raise a DataAccessException with the SqlException code.
        /// </summary>
        protected internal override void pf(int a)
        {
            throw new DataAccessException("SqlException", MessageFormatter.F("Invalid table index [{0}].",a));
        }

        protected internal override void pm(string a)
        {
            throw new DataAccessException("SqlException", MessageFormatter.F("Invalid table name '{0}'", a));
        }
    }
}

/*
 * Holds IndexInfo entries in a ColumnInfoMap and supplies the index-specific pieces the base class
 * calls for: an empty starting array, an ordering of two entries, and a way to read a named text
 * field from an entry.
 */
namespace DevOpsConnector
{
    internal class IndexInfoMap : ColumnInfoMap<EvdeFen.Sql.IndexInfo>
    {
        /// <summary>
        /// The base class starts from an empty IndexInfo array rather than null.
        /// </summary>
        public IndexInfoMap()
            : base(new EvdeFen.Sql.IndexInfo[0])
        {
        }

        public EvdeFen.Sql.IndexInfo[] G()
        {
            return x.n();
        }

        /// <summary>
        /// Orders two entries by catalog name, then schema, then table, then column, and returns
        /// the first non-zero P result. For example, two entries with the same catalog and schema
        /// but tables "A" and "B" return P("A","B"), and their column names are never compared. If
        /// either entry is null the result is 0, so a null entry counts as equal to any other.
        /// </summary>
        public override int xU(EvdeFen.Sql.IndexInfo left, EvdeFen.Sql.IndexInfo right)
        {
            int r;
            if (left != null && right != null)
            {
                int t = P(left.GetCatalogName(), right.GetCatalogName());
                if (t != 0)
                {
                    r = t;
                }
                else
                {
                    t = P(left.GetSchemaName(), right.GetSchemaName());
                    if (t != 0)
                    {
                        r = t;
                    }
                    else
                    {
                        t = P(left.GetTableName(), right.GetTableName());
                        if (t != 0)
                        {
                            r = t;
                        }
                        else
                        {
                            r = P(left.GetColumnName(), right.GetColumnName());
                        }
                    }
                }
            }
            else
            {
                r = 0;
            }
            return r;
        }

        /// <summary>
        /// The field name is tested with StringUtil.yr in the order catalog, schema, table, column.
        /// A field matching none of these four names returns the table name, the same result as
        /// "TableName".
        /// </summary>
        protected internal override string xl(EvdeFen.Sql.IndexInfo info, string field)
        {
            string r;
            if (StringUtil.yr("CatalogName", field))
            {
                r = info.GetCatalogName();
            }
            else if (StringUtil.yr("SchemaName", field))
            {
                r = info.GetSchemaName();
            }
            else if (StringUtil.yr("TableName", field))
            {
                r = info.GetTableName();
            }
            else if (StringUtil.yr("ColumnName", field))
            {
                r = info.GetColumnName();
            }
            else
            {
                r = info.GetTableName();
            }
            return r;
        }

        /// <summary>
        /// Returns null for every entry, whatever its contents.
        /// </summary>
        protected internal override string pz(EvdeFen.Sql.IndexInfo info)
        {
            return null;
        }
    }
}

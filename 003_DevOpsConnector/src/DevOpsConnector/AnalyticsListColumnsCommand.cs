/*
 * Lists the columns of analytics views and adds OLAP metadata to them. ListColumns loads every
 * view from dcr into views and records each view's entity extra-info value as a key in entityNames
 * before P(context) runs. ApplyEntityMapping reads both collections: it skips entities with no
 * view and maps matching ones under the view's table name. AddOlapMetadata marks a column as a
 * measure or a dimension from its type code U and its name j. It writes OLAPType,
 * DIMENSION_UNIQUE_NAME and HIERARCHY_UNIQUE_NAME, the same three names listed in the option set
 * built by AzureDevOpsSettings.ApplyCommonOptions.
 */
using System;

namespace DevOpsConnector
{
    internal class AnalyticsListColumnsCommand : MetadataColumnLister, IOperation
    {
        /// <summary>
        /// Keys are the entity values of the loaded views and every value is an empty string; this
        /// class only tests keys with ContainsKey.
        /// </summary>
        private CacheDictionary<string, string> entityNames = new CacheDictionary<string, string>();

        /// <summary>
        /// Views still waiting to be matched; ApplyEntityMapping removes a view once it has been
        /// mapped.
        /// </summary>
        private ItemList<EvdeFen.Sql.TableInfo> views = new ItemList<EvdeFen.Sql.TableInfo>();

        public void ListColumns(IRequestContext context)
        {
            L(context);
            ConnectionConfigurator configurator = new ConnectionConfigurator();
            configurator.Initialize(context, dcr, dcn);
            try
            {
                // Any failure while reading or storing the views is rethrown wrapped in
                // ConnectorException.
                EvdeFen.Sql.TableInfo[] allViews = dcr.GetViews((string)null, (string)null, (string)null);
                foreach (EvdeFen.Sql.TableInfo view in allViews)
                {
                    views.Add(view);
                    this.entityNames.c(view.GetExtraInfo("entity"), "");
                }
            }
            catch (Exception ex)
            {
                throw new ConnectorException(ex);
            }
            N = false;
            ((RequestHandlerBase)this).e = false;
            ded = false;
            D = false;
            P(context);
        }

        protected internal override void ApplyEntityMapping(MetadataSchema schema, IRequestContext context, string tableName, EntityTypeEntry entity, SchemaGroup group, TableEntry table, string ns)
        {
            // An entity that no loaded view names is skipped, so the base mapping never runs for
            // it.
            if (!this.entityNames.ContainsKey(entity.h))
            {
                return;
            }
            for (int i = 0; i < views.GetCount(); i++)
            {
                if (entity.h.Equals(views.ItemAt(i).GetExtraInfo("entity")))
                {
                    // The base mapping gets the view's table name in place of tableName, so the
                    // entity is listed under the view. EntityMappingState is cleared after each
                    // mapped view, and the view is then dropped from views.
                    base.ApplyEntityMapping(schema, context, views.ItemAt(i).GetTableName(), entity, group, table, ns);
                    EntityMappingState.Clear();
                    views.RemoveAt(i);
                }
            }
        }

        protected internal override void AddOlapMetadata(ColumnMapping column)
        {
            // Columns with E set, or whose name j StringUtil.yr matches with ParentReference, get
            // no OLAP values here but still reach base.AddOlapMetadata at the end.
            if (!column.E && !StringUtil.yr("ParentReference", column.j))
            {
                // Type codes 12, 8, 15, 11 and 7 become measures with empty dimension and
                // hierarchy names. Codes 5 and 6 become DATE and DATETIME dimensions, code 16 goes
                // through the name checks below, and any other code gets no OLAP values.
                if (column.U == 12 || column.U == 8 || column.U == 15 || column.U == 11 || column.U == 7)
                {
                    dcm.gl("OLAPType", "Measure");
                    dcm.gl("DIMENSION_UNIQUE_NAME", "");
                    dcm.gl("HIERARCHY_UNIQUE_NAME", "");
                }
                else if (column.U == 5)
                {
                    dcm.gl("OLAPType", "Dimension");
                    dcm.gl("DIMENSION_UNIQUE_NAME", "DATE");
                    dcm.gl("HIERARCHY_UNIQUE_NAME", "DATE");
                }
                else if (column.U == 6)
                {
                    dcm.gl("OLAPType", "Dimension");
                    dcm.gl("DIMENSION_UNIQUE_NAME", "DATETIME");
                    dcm.gl("HIERARCHY_UNIQUE_NAME", "DATETIME");
                }
                else if (column.U == 16)
                {
                    dcm.gl("OLAPType", "Dimension");
                    // The name checks run in order and the first hit wins, so a name that passes
                    // both the WorkItem test and the Day test gets the WorkItem hierarchy.
                    // WorkItem, LinkType and AutomatedTest keep the column name as the dimension,
                    // while AreaLevel and IterationLevel use fixed names.
                    if (StringUtil.oK(column.j, "WorkItem", true))
                    {
                        dcm.gl("DIMENSION_UNIQUE_NAME", column.j);
                        dcm.gl("HIERARCHY_UNIQUE_NAME", "WorkItem");
                    }
                    else if (StringUtil.oK(column.j, "LinkType", true))
                    {
                        dcm.gl("DIMENSION_UNIQUE_NAME", column.j);
                        dcm.gl("HIERARCHY_UNIQUE_NAME", "LinkType");
                    }
                    else if (StringUtil.oK(column.j, "AutomatedTest", true))
                    {
                        dcm.gl("DIMENSION_UNIQUE_NAME", column.j);
                        dcm.gl("HIERARCHY_UNIQUE_NAME", "AutomatedTest");
                    }
                    else if (StringUtil.oS(column.j, "AreaLevel", true))
                    {
                        dcm.gl("DIMENSION_UNIQUE_NAME", "AreaLevel");
                        dcm.gl("HIERARCHY_UNIQUE_NAME", "Area");
                    }
                    else if (StringUtil.oS(column.j, "IterationLevel", true))
                    {
                        dcm.gl("DIMENSION_UNIQUE_NAME", "IterationLevel");
                        dcm.gl("HIERARCHY_UNIQUE_NAME", "Iteration");
                    }
                    else if (StringUtil.oK(column.j, "Day", true) || StringUtil.oK(column.j, "Month", true) || StringUtil.oK(column.j, "Year", true))
                    {
                        dcm.gl("DIMENSION_UNIQUE_NAME", "DateTime");
                        dcm.gl("HIERARCHY_UNIQUE_NAME", "DateTime");
                    }
                    else
                    {
                        // Fallback: the column name j is the dimension and the column's D value is
                        // the hierarchy.
                        dcm.gl("DIMENSION_UNIQUE_NAME", column.j);
                        dcm.gl("HIERARCHY_UNIQUE_NAME", column.D);
                    }
                }
            }
            // Runs for every column, whether or not OLAP values were set above.
            base.AddOlapMetadata(column);
        }
    }
}

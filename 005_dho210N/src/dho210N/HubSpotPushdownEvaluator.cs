/*
 * Decides which parts of a SQL query on HubSpot tables can be handed to the server. fG must run on
 * a statement first: it stores the query, a criteria builder and the table schema in fields that
 * fz, cx and cm read later, and it ignores any failure before deferring to the base. fz ties
 * filter support to the builder's server-side flag and, for some endpoints, to a recent-count
 * lookup. cx and cm then limit that support for larger queries and for sorting.
 */
using dho210N;
using System;
using System.Text;
using EvdeFen.Sql;


namespace dho210N {
internal class HubSpotPushdownEvaluator : Kg {
	// Constructor
	public HubSpotPushdownEvaluator() {
	}

	// fG
	protected internal override IQueryEvaluationResult fG(SqlQueryStatement statement) {
		try {
			// These are kept in fields because fz, cx and cm receive no statement. An exception
			// here leaves them only partly set and is ignored.
			query = statement;

			context = new HubSpotCriteriaBuilder();

			tableSchema = gg.X(bfv, query.GetTableName());
			context.SetTableColumns(tableSchema);

			bool showListMemberships = bfv.xR("ShowListMemberships", true);
			context.SetListMembershipsEnabled(showListMemberships);

			context.BuildSelectPath(query);
		} catch (Exception) {
		}

		return base.fG(statement);
	}

	// fz
	protected internal override bool fz(SqlExpression expression) {
		try {
			HubSpotAddresses.Kind endpoint = context.GetEndpoint();
			supported = context.IsServerSideFiltering();

			if (endpoint == HubSpotAddresses.Kind.kb || endpoint == HubSpotAddresses.Kind.ke || endpoint == HubSpotAddresses.Kind.kf || endpoint == HubSpotAddresses.Kind.kc || endpoint == HubSpotAddresses.Kind.bh) {              

				string endpointUrl = context.GetRequestPath();
				// Single quotes in the path are doubled so that it stays one string literal, so
				// it's becomes it''s.
				string countQuery = "EXEC GetTotalCountFromRecent EndpointUrl = '" + (endpointUrl ?? string.Empty).Replace("'", "''") + "'";
				recentCountAvailable = HubSpotReadHelpers.w(countQuery, bfv);
				bfv.SetConnectionProperty("_getRecent", ax.LX(recentCountAvailable));

				// This can only narrow the result: if server-side filtering was on, it now follows
				// whether the recent count was found.
				supported = supported ? recentCountAvailable : supported;
			}
		} catch (Exception) {
			supported = false;
		}

		return supported;
	}

	// cx
	protected internal override bool cx(SqlExpression expression) {
		if (query.GetCriteria() == null) {
			try {
				context.BuildSelectPath(query);
			} catch (Exception) {
			}
		}

		HubSpotAddresses.Kind endpoint = context.GetEndpoint();

		bool clientSide = false;

		try {
			TableInfo tableInfo = gg.L(bfv, null, null, query.GetTableName(), true, false);

			// A table flagged as a child table, or a lookup that throws VC, reports no support.
			if (ax.fM(tableInfo.GetExtraInfo("other:childtable"), false)) {
				return false;
			}
		} catch (VC) {
			return false;
		}

		if (HubSpotReadHelpers.w(endpoint, context.GetRequestPath(), query)) {
			clientSide = true;
		}
			else
		{
			string contactPropertiesFile = bfv.GetConnectionProperty("ContactPropertiesFile");
			string dealPropertiesFile = bfv.GetConnectionProperty("DealPropertiesFile");
			string companyPropertiesFile = bfv.GetConnectionProperty("CompanyPropertiesFile");

			if (ax.LZ(contactPropertiesFile) && ax.LZ(dealPropertiesFile) && ax.LZ(companyPropertiesFile)) {

				if (endpoint == HubSpotAddresses.Kind.kg || endpoint == HubSpotAddresses.Kind.e || endpoint == HubSpotAddresses.Kind.go || endpoint == HubSpotAddresses.Kind.gC || endpoint == HubSpotAddresses.Kind.t || endpoint == HubSpotAddresses.Kind.u || endpoint == HubSpotAddresses.Kind.f || endpoint == HubSpotAddresses.Kind.Va || endpoint == HubSpotAddresses.Kind.gp
					|| endpoint == HubSpotAddresses.Kind.gq || endpoint == HubSpotAddresses.Kind.gD || endpoint == HubSpotAddresses.Kind.Z) {

					StringBuilder properties = new StringBuilder();

					JavaStyleList<ColumnInfo> columns = context.GetSelectedColumns();

					TypedItemEnumeration<ColumnInfo> columnEnum = columns.Elements();
					try {
						while (columnEnum.MoveNext()) {
							ColumnInfo column = columnEnum.Current;
							if (!ax.LZ(column.GetExtraInfo("other:selectname"))) {
								properties.Append("&property=" + column.GetExtraInfo("other:selectname"));
							}
						}
					} finally {
						if (columnEnum != null) {
							((IDisposable)columnEnum).Dispose();
						}
					}

					// For example, 300 selected columns, or a property string over 7500
					// characters, together with a WHERE or ORDER BY marks the query as
					// client-side.
					if (!(properties.ToString().Length <= 7500 && columns.Size() <= 250)) {
						if (query.GetCriteria() != null || query.GetOrderBy().Size() > 0) {
							clientSide = true;
						}
					}
				}
			}
		}

		if (clientSide && query.GetLimit() > 0 && (query.GetCriteria() != null || query.GetOrderBy().Size() > 0)) {
			return false;
		}

		// Otherwise this reuses the value fz last set, which starts as true.
		return supported;
	}

	// cm
	protected internal override bool cm(SqlOrderSpec orderSpec) {
		try {
			// Only a single ORDER BY column with no joins, on a table that passes the analytics
			// name check, gets special handling. Other cases use the base rule.
			if (query.GetOrderBy().Size() == 1 && query.GetJoins().Size() == 0
				&& ax.Uq(query.GetTableName(), "analytics", true)) {
				string orderColumn = orderSpec.GetResolvedColumnName();
				bool selected = false;
				foreach (SqlColumn column in query.GetColumns()) {
					if (ax.fc(column.GetColumnName(), orderColumn)) {
						selected = true;
					}
				}

				string granularity = context.GetCriteriaValues().V("granularity");

				bool sortable = false;
				// Sorting needs the column to be selected, a granularity that passes the
				// summarize/ check, and a column not flagged as a pseudocolumn or a dimension.
				if (selected && (ax.LZ(granularity) || !ax.Uq(granularity, "summarize/", true))) {
					sortable = !ax.fM(tableSchema.yv(orderSpec.GetResolvedColumnName(), "ISPSEUDOCOLUMN"), false)
						&& !ax.fM(tableSchema.yv(orderSpec.GetResolvedColumnName(), "other:isdimension"), false);
				}
				return sortable;
			}
		} catch (Exception) {
		}

		return base.cm(orderSpec);
	}



	private bool supported = true, recentCountAvailable = true;
	private HubSpotCriteriaBuilder context;
	private SqlQueryStatement query;
	private TableColumns tableSchema;
}
}

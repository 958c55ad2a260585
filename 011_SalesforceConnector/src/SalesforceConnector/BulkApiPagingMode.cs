/*
 * Chooses the paging strategy for a query, and departs from the base class only when usebulkapi is
 * on and querypassthrough is off. In that case a query with no select part gets PagingModeBase.S.
 * A V1 bulk version gets PagingModeBase.d. Any other version falls back to the base result.
 */
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Xml.Serialization;
using SalesforceConnector;

namespace SalesforceConnector
{
	internal sealed class BulkApiPagingMode : PagingModeBase
	{
		public BulkApiPagingMode() : base(PagingModeBase.w)
		{
		}

		public override int ResolvePagingStrategy(EvdeFen.Sql.IDataConnection c, EvdeFen.Sql.SQLQuery d)
		{
			bool flag = false;
			bool flag2 = false;
			string text = "v1";
			try
			{
				flag = StringUtil.GetBoolean(c.GetConnectionProperty("querypassthrough"), false);
				flag2 = StringUtil.GetBoolean(c.GetConnectionProperty("usebulkapi"), flag2);
				text = StringUtil.Coalesce(c.GetConnectionProperty("BulkAPIVersion"), "v1");
				// The version match ignores case, so the default "v1" counts as V1.
				this.isBulkV1 = (flag2 && StringUtil.EqualsIgnoreCase(text, "V1"));
			}
			catch (ApiException)
			{
			}
			// Pass-through takes priority: with both properties set, the base strategy is used.
			bool flag3 = !flag2 || flag;
			int result;
			if (flag3)
			{
				result = base.ResolvePagingStrategy(c, d);
			}
			else
			{
				bool flag4 = d.GetQuery().GetSelect() == null;
				if (flag4)
				{
					result = PagingModeBase.S;
				}
				else
				{
					bool flag5 = this.isBulkV1;
					if (flag5)
					{
						result = PagingModeBase.d;
					}
					else
					{
						result = base.ResolvePagingStrategy(c, d);
					}
				}
			}
			return result;
		}

		private bool isBulkV1 = false;
	}
}

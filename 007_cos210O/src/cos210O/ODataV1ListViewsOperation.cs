/*
 * Lists views from the service document for the OData v1 path. lj gates on OperationHelpers.HN and
 * sets up authentication and the request. T then reads UseSimpleNames and the base url and runs a
 * ServiceDocumentReadOperation that reports back to this object. gV fills one listing row per
 * entity set, in a fixed column order.
 */
using System;
using EvdeFen.Sql;

namespace cos210O
{
	internal class ODataV1ListViewsOperation : ListViewsOperationBase, IOperation
	{
		/// <summary>
		/// Read again in T, so a direct call to T also picks up the current setting.
		/// </summary>
		internal bool useSimpleNames;

		/// <summary>
		/// Does nothing unless OperationHelpers.HN accepts the context.
		/// </summary>
		public void lj(OperationContext context)
		{
			if (!OperationHelpers.HN(context))
			{
				return;
			}
			this.H(context);
			useSimpleNames = czi.gS("UseSimpleNames", false);
			AuthenticationSetup.a(cze, czi);
			RequestSetup.m(czi, cze);
			T(context);
		}

		public void T(OperationContext context)
		{
			useSimpleNames = czi.gS("UseSimpleNames", false);
			J = cze.Fj("url");
			if (!Bc.EE(J) && !J.EndsWith("/"))
			{
				// Ensures a trailing slash so entity set names can be appended directly; a url
				// ending in /svc becomes /svc/.
				J += "/";
			}
			context.Bj(new ServiceDocumentReadOperation(), cze, this);
		}

		protected internal override void gV(ListingRow row, OperationItem item, string tableName, string entitySetName)
		{
			row.Add(czi.GetSchemaName());
			row.Add(czi.GetCatalogName());
			string href;
			if (useSimpleNames)
			{
				// With simple names, the table name passes through Bc.Ex before HM.
				row.Add(this.HM(Bc.Ex(tableName)));
			}
			else
			{
				row.Add(this.HM(tableName));
			}
			row.Add(entitySetName);
			href = item.Fj("href");
			if (Bc.EE(href))
			{
				// When the item has no href of its own, one is built from the base url plus the
				// entity set name passed through Bc.Eo.
				href = J + Bc.Eo(entitySetName);
			}
			row.Add(href);
			row.Add(item.Fj("kind"));
			row.Add(g);
			row.Add("VIEW");
		}

		public string eI()
		{
			return "";
		}
	}
}

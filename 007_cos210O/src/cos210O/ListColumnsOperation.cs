/*
 * Builds column metadata for the tables published by ListTablesOperation and ListViewsOperation.
 * lj prepares the request and loads the table list into tables, then hands over to the inherited
 * m. Rj takes the service metadata and picks the schema whose E is "SP". It groups the listed
 * tables by their other:TableRealName, calls w for each table under a matching entity set, and
 * then adds one column per declared parent key. tw adjusts every column before the base handling.
 * tableKind and pendingKeyColumn are set in Rj and read in tw, so Rj resets both after each table
 * or entity set.
 */
using System;
using System.Runtime.InteropServices;
using EvdeFen.Sql;

namespace cos210O
{
	// Data schema for the Microsoft Project Server data source.
	internal partial class ListColumnsOperation : ListColumnsOperationBase, IOperation
	{
		/// <summary>
		/// Chosen in Rj and read by tw through IsBaseTypeProperty, so columns can only be adjusted
		/// after Rj has picked a schema.
		/// </summary>
		private ServiceSchema serviceSchema;
		/// <summary>
		/// Holds PeriodId while the TimeSheets entity set is processed. tw uses it on the first
		/// column that Bc.DY matches to Id, then clears it.
		/// </summary>
		private string pendingKeyColumn;

		public void lj(OperationContext context)
		{
			H(context);
			RequestSetup.a(this, context, cze, true);
			dbh = false;
			((TableOperationBase)this).q = false;
			// tables must be filled before m runs, because Rj reads it twice: once to group tables
			// and once to add parent key columns.
			tables = czi.E(I.FN("catalogname"), I.FN("schemaname"), (string)null, false).H();
			this.m(context);
		}

		protected internal override void Rj(ServiceMetadata metadata, OperationContext context)
		{
			if (metadata == null)
			{
				return;
			}
			foreach (ServiceSchema schema in metadata.I)
			{
				if ("SP".Equals(schema.E))
				{
					serviceSchema = schema;
					break;
				}
			}
			if (serviceSchema == null)
			{
				// A metadata document without an "SP" schema stops the listing with Uz.
				throw new Uz("ProjectListColumns", "Could not get metadata");
			}
			// Several tables can share one real name. For example, ProjectDetailPages and
			// StageDetailPages both map to ProjectDetailPages, so each real name holds a list of
			// table names.
			gcY<string, gBj<string>> tablesByRealName = new gcY<string, gBj<string>>();
			foreach (EvdeFen.Sql.TableInfo table in tables)
			{
				string realName = table.GetExtraInfo("other:TableRealName");
				gBj<string> names;
				if (tablesByRealName.ContainsKey(realName))
				{
					names = tablesByRealName.n(realName);
				}
				else
				{
					names = new gBj<string>();
					tablesByRealName.T(realName, names);
				}
				names.Add(table.GetTableName());
			}
			foreach (EntitySetInfo entitySet in serviceSchema.T)
			{
				// Entity sets with no listed table are skipped, so only published tables get
				// columns.
				if (!tablesByRealName.ContainsKey(entitySet.H))
				{
					continue;
				}
				if (Bc.DY(entitySet.H, "TimeSheets"))
				{
					pendingKeyColumn = "PeriodId";
				}
				ListEnumerator<string> tableNames = tablesByRealName.n(entitySet.H).Rt();
				try
				{
					while (tableNames.MoveNext())
					{
						string tableName = tableNames.Current;
						// An underscore marks a navigation view such as Tasks_Calendar, and tw
						// then keeps only its id, name and parentreference columns.
						if (tableName.Contains("_"))
						{
							tableKind = FR.Navigation;
						}
						else if (Bc.DY(tableName, "Stages"))
						{
							tableKind = FR.Stages;
						}
						w(metadata, context, tableName, entitySet.P, serviceSchema, entitySet, entitySet.P.u);
						if (((TableOperationBase)this).q)
						{
							this.c(tableName, tableName, serviceSchema.E);
						}
						// Reset after every table so the next table in the same entity set does
						// not inherit the navigation or Stages handling.
						tableKind = FR.Default;
						dbc.Clear();
					}
				}
				finally
				{
					if (tableNames != null)
					{
						((System.IDisposable)tableNames).Dispose();
					}
				}
				// Cleared per entity set so an unused PeriodId cannot be applied to the next
				// entity set.
				pendingKeyColumn = null;
			}
			foreach (EvdeFen.Sql.TableInfo table in tables)
			{
				string parentKeys = table.GetExtraInfo("parentkeys");
				// Tables with an empty parentkeys value get no extra columns. The other tables get
				// one column per listed key; for example, "ProjectId,TaskId" on Tasks_Calendar
				// adds ProjectId and TaskId.
				if (Bc.EE(parentKeys))
				{
					continue;
				}
				string[] keys = Bc.Qa(parentKeys, ",");
				foreach (string key in keys)
				{
					AddParentKeyColumn(table.GetTableName(), key, table.GetExtraInfo("other:TableParentName"));
				}
			}
		}

		protected internal override void tw(MetadataColumn column)
		{
			string name = column.f.ToLower();
			FixedListEnumerator keys;
			string key;
			// Navigation views return before base.tw for every column except id, name and
			// parentreference, compared in lower case.
			if (tableKind == FR.Navigation && !"id".Equals(name) && !"name".Equals(name) && !"parentreference".Equals(name))
			{
				return;
			}
			if (tableKind == FR.Stages)
			{
				// Stages' linked columns get path forms ending in /Id. UpdateOperation cuts the
				// /Id back off when it builds its link text.
				if (name.Equals("linkedphase"))
				{
					column.L = "Phase/Id";
				}
				else if (name.Equals("linkedworkflowstatuspage"))
				{
					column.L = "WorkFlowStatusPage/Id";
				}
				else if (name.Equals("linkedprojectdetailpages"))
				{
					column.L = "ProjectDetailPages/Id";
				}
			}
			column.V = "PS";
			// Columns that the entity's base type also declares are flagged S.
			if (IsBaseTypeProperty(serviceSchema.des, column))
			{
				column.S = true;
			}
			if (!Bc.EE(column.U))
			{
				// Every "Draft" is removed, so "DraftProject" becomes "Project".
				column.U = column.U.Replace("Draft", "");
			}
			if (!Bc.EE(column.J))
			{
				column.J = column.J.Replace("Draft", "");
			}
			// Applied once only. The TimeSheets Id column becomes PeriodId, both as f and as L,
			// and is marked m. Any later Id columns keep their name.
			if (!Bc.EE(pendingKeyColumn) && Bc.DY(column.f, "Id"))
			{
				column.f = pendingKeyColumn;
				column.L = pendingKeyColumn;
				column.m = true;
				pendingKeyColumn = null;
			}
			if (column.W != null)
			{
				keys = column.W.p();
				while (keys.dB())
				{
					key = (string)keys.dg();
					I.Pw(key, column.W.n(key));
				}
			}
			if ("DraftProject".Equals(column.Y))
			{
				// Only a Y of exactly DraftProject is rewritten through Bc.DV with Draft and
				// Published.
				column.Y = Bc.DV(column.Y, "Draft", "Published");
			}
			base.tw(column);
		}

		private void AddParentKeyColumn(string tableName, string keyName, string parentName)
		{
			gcY<string, string> extraInfo = new gcY<string, string>();
			// Every parent key column is tagged other:parentkeys. Keys other than ProjectId also
			// get their parent entity set; for example, StageId on StageDetailPages gets Stages,
			// which comes from the first segment of the href.
			extraInfo.T("other:parentkeys", "true");
			if (!"ProjectId".Equals(keyName))
			{
				extraInfo.T("other:parententityset", parentName);
			}
			AddColumn(true, keyName, "Id", tableName, "Id of the parent. This column only supports equality (=) and IN filters.", extraInfo);
		}

		private void AddColumn(bool isKey, string name, string type, string tableName, string description, gcY<string, string> extraInfo)
		{
			// Builds a synthetic Edm.Guid key column of size 16 and sends it through tw like any
			// other column. Rj calls this after the entity-set loop has reset tableKind to
			// Default, so the navigation filter does not drop these columns.
			MetadataColumn column = new MetadataColumn();
			column.L = "EvdeFen." + type;
			column.H = false;
			column.f = name;
			column.R = isKey;
			column.O = 16;
			column.E = "Edm.Guid";
			column.S = true;
			column.o = description;
			column.Y = tableName;
			column.A = tableName;
			column.V = "OData";
			column.m = true;
			column.W = extraInfo;
			tw(column);
		}

		private bool IsBaseTypeProperty(gcY<string, EntitySetInfo> entityTypes, MetadataColumn column)
		{
			// Looks up the table's entity type as "PS." plus Y and reads its base type name from
			// P.C. The result is true only when that base type exists and its P.P map contains the
			// column's L. A missing type or an empty base name gives false.
			EntitySetInfo entityType = entityTypes.n("PS." + column.Y);
			if (entityType == null || Bc.EE(entityType.P.C))
			{
				return false;
			}
			EntitySetInfo baseType = entityTypes.n(entityType.P.C);
			return baseType != null && baseType.P.P.ContainsKey(column.L);
		}

		public string eI()
		{
			return "";
		}

		/// <summary>
		/// Filled by lj and read by Rj.
		/// </summary>
		private EvdeFen.Sql.TableInfo[] tables = null;
		/// <summary>
		/// Set to Navigation or Stages per table in Rj, read by tw, and reset to Default after each
		/// table.
		/// </summary>
		private FR tableKind = FR.Default;
	}
}

/*
 * Infers column metadata from sample rows and pushes one schema row per column. ProcessRow records
 * where each keyed attribute sits in the row and feeds its value to a ColumnTypeDetector that
 * Initialize configures from the operation inputs and the connection. OnRowProcessed counts rows
 * so that CanContinue can end sampling after RowScanDepth. FinishOutput then pushes the primary
 * key first and every other column after it through WriteColumnDescriptor, which fills the output
 * item with name, ordinal, key flag and type.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class ColumnMetadataTransform : RowTransformBase
	{
		/// <summary>
		/// When true, FinishOutput walks columns by position through namesByIndex. When false, it
		/// follows the detector's key list and takes each ordinal from indexByName.
		/// </summary>
		private bool orderByIndex;

		private ColumnTypeDetector detector;

		/// <summary>
		/// namesByIndex and indexByName are filled together in ProcessRow, so either can be used to
		/// find the other.
		/// </summary>
		private StringMap<int, string> namesByIndex;

		/// <summary>
		/// Upper bound on sampled rows, from the RowScanDepth input with a default of 100.
		/// </summary>
		private int rowScanDepth;

		private int rowsProcessed;

		private string tableName;

		private string primaryKey;

		private bool useSimpleNames;

		private string typeDetectionScheme;

		private StringMap<string, int> indexByName;

		/// <summary>
		/// Kept for the whole run and passed to every StringUtil.q call made while UseSimpleNames
		/// is true.
		/// </summary>
		private StringList<string> simpleNames = new StringList<string>();

		/// <summary>
		/// The base is given emitsRows false and buffersRows true.
		/// </summary>
		public ColumnMetadataTransform() : base(false, true)
		{
		}

		public override void ProcessRow(RSSBus.RSBItem row)
		{
			string name;
			int position;
			string[] names = row.ListAttrs();
			for (int index = 0; index < names.Length; index++)
			{
				name = names[index];
				// Attributes absent from the row's key index, or with an empty name, are skipped,
				// so only attributes that have a position reach the detector.
				bool skip = !row.GetKeyIndex().ContainsKey(name) ||
					StringUtil.IsNullOrEmpty(name);
				if (!skip)
				{
					position = (int)row.GetKeyIndex()[name];
					indexByName.Wu(name, position);
					namesByIndex.Wu(position, name);
					detector.M(name, row.GetAttr(name));
				}
			}
		}

		public override void Initialize(RSSBus.RSBContext context)
		{
			ParserConfig config = new ParserConfig();
			// PercentageToDecimal defaults to false when the input is missing or unreadable.
			config.P = StringUtil.ToBool(context.GetInput("PercentageToDecimal"), false);
			string culture = context.GetInput("culture");
			EvdeFen.Sql.IDataConnection connection;
			string dateFormats;
			bool skip = StringUtil.IsNullOrEmpty(culture);
			if (!skip)
			{
				config.D = culture;
			}

			connection = (EvdeFen.Sql.IDataConnection)context.GetObject("connection");
			// The date formats come from the connection properties, not the operation inputs, and
			// are applied only when they are non-empty.
			dateFormats = connection.GetConnectionProperty("PreferredDateFormats");
			skip = StringUtil.IsNullOrEmpty(dateFormats);
			if (!skip)
			{
				config.atc = StringUtil.JU(dateFormats, true);
			}

			detector = new ColumnTypeDetector(config);
			rowScanDepth = StringUtil.ParseInt(context.GetInput("RowScanDepth"), 100);
			rowsProcessed = 0;
			tableName = context.GetInput("TableName");
			useSimpleNames = StringUtil.ToBool(context.GetInput("UseSimpleNames"), false);
			this.primaryKey = StringUtil.IfEmpty(context.GetInput("PrimaryKey"), "");
			typeDetectionScheme = context.GetInput("TypeDetectionScheme");
			namesByIndex = new StringMap<int, string>();
			indexByName = new StringMap<string, int>();
		}

		public override void OnRowProcessed(RSSBus.RSBItem row)
		{
			rowsProcessed++;
		}

		public override bool CanContinue()
		{
			// The test uses <=, so with the default of 100 sampling goes on until rowsProcessed
			// reaches 101, which means 101 rows are scanned.
			bool result = rowsProcessed <= rowScanDepth;
			return result;
		}

		/// <summary>
		/// Outputs the basic connector schema, including INFORMATION_SCHEMA.TABLES and INFORMATION_SCHEMA.COLUMNS.
		/// 
		/// 输出基本连接器架构，包括 INFORMATION_SCHEMA.TABLES 和 INFORMATION_SCHEMA.COLUMNS。
		/// </summary>
		public override void FinishOutput(RSSBus.RSBContext context)
		{
			ColumnDescriptor column;
			int index;
			string name, key;
			// Values still on the output item are passed through ProcessRow so that their columns
			// are described as well.
			bool flag = context.GetOutputItem().GetValues().Count > 0;
			if (flag)
			{
				this.ProcessRow(context.GetOutputItem());
			}

			flag = StringUtil.IsNullOrEmpty(this.primaryKey);
			if (!flag)
			{
				// The key column is pushed first with ordinal 1. If the detector never saw it, a
				// new descriptor is built for it with D("string"), so the key is still reported.
				column = detector.X().X(this.primaryKey);
				flag = !(column == null);
				if (!flag)
				{
					column = new ColumnDescriptor(this.primaryKey);
					column.D("string");
				}

				this.PushColumn(context, column, 1);
			}

			flag = !this.orderByIndex;
			if (!flag)
			{
				for (index = 0; index < namesByIndex.P(); index++)
				{
					name = namesByIndex.X(index);
					// rows@next and the already-pushed key are skipped, as are positions with no
					// name. In this branch the loop index itself becomes the ordinal.
					flag = StringUtil.EqualsIgnoreCase(name, "rows@next") ||
						StringUtil.EqualsIgnoreCase(name, this.primaryKey) ||
						name == null;
					if (!flag)
					{
						this.PushColumn(context, detector.X().X(name), index);
					}
				}
			}
			else
			{
				string[] keys = StringUtil.Tg(detector.y().k());
				for (int position = 0; position < keys.Length; position++)
				{
					key = keys[position];
					flag = StringUtil.EqualsIgnoreCase(key, "rows@next") ||
						StringUtil.EqualsIgnoreCase(key, this.primaryKey);
					if (!flag)
					{
						// Here the ordinal is the position the attribute had in the row's key
						// index.
						this.PushColumn(context, detector.X().X(key), indexByName.X(key));
					}
				}
			}
		}

		/// <summary>
		/// Internal function to push a single column.
		/// 
		/// 内部函数用于推送单个列。
		/// </summary>
		private void PushColumn(RSSBus.RSBContext context, ColumnDescriptor column, int ordinal)
		{
			this.WriteColumnDescriptor(context, column, ordinal, true);
		}

		protected internal virtual void WriteColumnDescriptor(RSSBus.RSBContext context, ColumnDescriptor column, int ordinal, bool push)
		{
			context.GetOutputItem().ClearAttrs(null);
			// A TypeDetectionScheme of "none" makes every column a string whatever the detector
			// found.
			string dataType = StringUtil.EqualsIgnoreCase(typeDetectionScheme, "none")
				? "string"
				: column.X();
			string columnName = useSimpleNames
				? StringUtil.q(this.simpleNames, StringUtil.xJ(column.c()), true)
				: column.c();

			// For the key column the ordinal is forced to 1 whatever the caller passed, and IsKey
			// is set to true.
			bool flag = !StringUtil.EqualsIgnoreCase(columnName, this.primaryKey);
			if (!flag)
			{
				context.SetOutput("ColumnName", columnName);
				ordinal
					= 1;
				context.SetOutput("IsKey", "true");
			}
			else
			{
				context.SetOutput("IsKey", "false");
			}

			context.SetOutput("Ordinal", string.Concat(ordinal));
			context.SetOutput("other:Ordinal", string.Concat(ordinal));
			context.SetOutput("ColumnName", columnName);
			context.SetOutput("TableName", tableName);
			// other:internalname keeps the descriptor's own name even when UseSimpleNames changes
			// ColumnName.
			context.SetOutput("other:internalname", column.c());

			// When StringSlicer.b holds for "unknown", the column is reported as string. When it
			// holds for "currency", the column becomes decimal and is flagged with
			// other:iscurrency=true.
			flag = !StringSlicer.b(dataType, "unknown");
			if (!flag)
			{
				dataType = "string";
			}
			else
			{
				flag = !StringSlicer.b(dataType, "currency");
				if (!flag)
				{
					dataType = "decimal";
					context.SetOutput("other:iscurrency", "true");
				}
			}

			context.SetOutput("DataTypeName", dataType);
			context.SetOutput("IsReadOnly", "false");
			context.SetOutput("Description", "autogenerated.");
			// Passing push=false lets a caller fill the output item without emitting it.
			flag = !push;
			if (!flag)
			{
				context.PushItem();
			}
		}
	}
}

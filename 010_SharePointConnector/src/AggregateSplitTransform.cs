/*
 * Fills columns that are marked as lying inside an aggregate column, taking each value from that
 * aggregate column. Initialize reads the "other:isInsideAggregate" marker of every table column
 * and stores one [column, aggregate column, field] triple per marked column in Mappings.
 * ProcessRow applies every triple to each row, and CanContinue keeps the transform running only
 * while Mappings holds at least one triple.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class AggregateSplitTransform : RowTransformBase
	{
		internal ErrorReporter Writer;

		public override void Initialize(RSSBus.RSBContext context)
		{
			JsonSettings settings = new JsonSettings();
			Writer = new ErrorReporter(settings.w());
			Writer.qH(false);
			EvdeFen.Sql.ColumnInfo column;
			string[] parts;
			string aggregateColumn, field;
			EvdeFen.Sql.ColumnInfo[] columns = TableLookup.e(context, context.GetInput("TableName")).n();
			for (int index = 0; index < columns.Length; index++)
			{
				column = columns[index];
				bool skip = StringUtil.IsNullOrEmpty(column.GetExtraInfo("other:isInsideAggregate"));
				if (!skip)
				{
					// The marker is split on "_": the first part names the aggregate column and
					// the second names the field, so "Details_Title" maps the column to aggregate
					// Details and field Title.
					parts = StringUtil.Split(column.GetExtraInfo("other:isInsideAggregate"), "_");
					aggregateColumn = parts[0];
					field = parts[1];
					string[] mapping = new string[3];
					mapping[0] = column.GetColumnName();
					mapping[1] = aggregateColumn;
					mapping[2] = field;
					Mappings.Add(mapping);
				}
			}
		}

		public override void ProcessRow(RSSBus.RSBItem row)
		{
			for (int index = 0; index < Mappings.U(); index++)
			{
				string[] mapping = Mappings.s(index);
				// Rows whose aggregate column is empty keep the mapped column as it is.
				bool skip = StringUtil.IsNullOrEmpty(row.GetAttr(mapping[1]));
				if (!skip)
				{
					// The aggregate value goes to Writer with "/json", and the mapped column then
					// gets the field's attribute read from Writer.F().Cf(0).
					Writer.w(row.GetAttr(mapping[1]), "/json");
					row.SetAttr(mapping[0], Writer.F().Cf(0).GetAttr(mapping[2]));
				}
			}
		}

		public override bool CanContinue()
		{
			// A table with no marked columns gives a count of 0, so the transform stops at once.
			bool result = Mappings.U() != 0;
			return result;
		}

		protected internal ArnPairList<string[]> Mappings = new ArnPairList<string[]>();
	}
}

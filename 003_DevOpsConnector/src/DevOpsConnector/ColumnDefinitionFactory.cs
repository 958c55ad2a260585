using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class ColumnDefinitionFactory {
		/// <summary>
		/// The definition of a table column like the column described: its name, type name,
		/// size (or precision) and scale, key and nullable flags.
		/// </summary>
		internal static SqlColumnDefinition CreateColumnDefinition(ColumnInfo column) {
			SqlColumnDefinition definition = new SqlColumnDefinition();
			definition.ColumnName = column.GetColumnName();
			definition.DataType = column.GetDataTypeName();
			int size = column.GetColumnSize() > 0 ? column.GetColumnSize() : column.GetPrecision();
			if (size > 0) definition.ColumnSize = size.ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (column.GetScale() > 0) definition.Scale = column.GetScale().ToString(System.Globalization.CultureInfo.InvariantCulture);
			definition.IsKey = column.GetIsKey();
			definition.IsNullable = column.GetIsNullable();
			return definition;
		}
		internal static dynamic P(EvdeFen.Sql.IDataAccess a0, EvdeFen.Sql.SqlTable a1) { throw new NotImplementedException("ColumnDefinitionFactory.P"); }
	}
}

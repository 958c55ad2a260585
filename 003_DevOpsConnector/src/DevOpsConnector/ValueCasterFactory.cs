/*
 * Chooses the value caster for a target and source column pair by the target's data type. A caster
 * is returned only when the source column is VARCHAR; any other pairing or target type yields
 * null. Each call builds a new caster.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector {
	internal sealed class ValueCasterFactory /* Type Converter */ {
		public static IValueEvaluator SelectCaster(ColumnInfo targetColumn, ColumnInfo sourceColumn) {
			int dataType = targetColumn.GetDataType();
			int sourceType = sourceColumn.GetDataType();

			switch(dataType) {
				case Types.TIMESTAMP:
					return sourceType == Types.VARCHAR ? new TimeStampCaster() : null;

				case Types.TIME:
					return sourceType == Types.VARCHAR ? new TimeCaster() : null;

				case Types.DATE:
					return sourceType == Types.VARCHAR ? new DateCaster() : null;

				// Every integer, bit, boolean, decimal and float target shares NumberCaster.
				case Types.TINYINT:
				case Types.BIT:
				case Types.BOOLEAN:
				case Types.SMALLINT:
				case Types.INTEGER:
				case Types.BIGINT:
				case Types.DECIMAL:
				case Types.FLOAT:
					return sourceType == Types.VARCHAR ? new NumberCaster() : null;

				case Types.UUID:
					return sourceType == Types.VARCHAR ? new UuidCaster() : null;

				default:
					return null;
			}
		}
	}
}

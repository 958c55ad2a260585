namespace SharePointConnector
{
	/// <summary>
	/// The DbType number of a column's type name, as the scripts (info column types) and schema.ini
	/// (ColN types) write it; unknown names are strings.
	/// </summary>
	internal static class DataTypeMapper
	{
		public static int X(object arg0)
		{
			switch ((System.Convert.ToString(arg0) ?? "").Trim().ToLowerInvariant())
			{
				case "int": case "integer": case "int32": return (int)System.Data.DbType.Int32;
				case "short": case "smallint": case "int16": return (int)System.Data.DbType.Int16;
				case "byte": case "tinyint": return (int)System.Data.DbType.Byte;
				case "long": case "bigint": case "int64": return (int)System.Data.DbType.Int64;
				case "single": return (int)System.Data.DbType.Single;
				case "double": case "float": case "real": return (int)System.Data.DbType.Double;
				case "decimal": case "numeric": case "currency": return (int)System.Data.DbType.Decimal;
				case "bool": case "boolean": case "bit": return (int)System.Data.DbType.Boolean;
				case "date": return (int)System.Data.DbType.Date;
				case "time": return (int)System.Data.DbType.Time;
				case "datetime": case "timestamp": return (int)System.Data.DbType.DateTime;
				case "binary": case "varbinary": case "longvarbinary": return (int)System.Data.DbType.Binary;
				case "guid": case "uuid": return (int)System.Data.DbType.Guid;
				default: return (int)System.Data.DbType.String;
			}
		}
	}
}

namespace DevOpsConnector {
	/// <summary>
	/// One data type of a cache database: its name, provider type code, largest size, how a
	/// column of it is created, and the generic type it stands for. The one-letter names are the
	/// same fields under the names the type tables use (H TypeName, U ProviderDbType, i ColumnSize,
	/// N CreateFormat, e CreateParameters, g DataType, j IsFixedLength, Q IsFixedPrecisionScale,
	/// D MaximumScale, p MinimumScale, y Aliases).
	/// </summary>
	internal class ColumnTypeMap {
		public string TypeName;
		public int ProviderDbType;
		public int ColumnSize;
		public string CreateFormat;
		public string CreateParameters;
		public string DataType;
		public bool IsFixedLength;
		public bool IsFixedPrecisionScale;
		public string MaximumScale;
		public string MinimumScale;
		public string[] Aliases;

		public int MaxSize { get { return ColumnSize; } set { ColumnSize = value; } }

		public string H { get { return TypeName; } set { TypeName = value; } }
		public int U { get { return ProviderDbType; } set { ProviderDbType = value; } }
		public int i { get { return ColumnSize; } set { ColumnSize = value; } }
		public string N { get { return CreateFormat; } set { CreateFormat = value; } }
		public string e { get { return CreateParameters; } set { CreateParameters = value; } }
		public string g { get { return DataType; } set { DataType = value; } }
		public bool j { get { return IsFixedLength; } set { IsFixedLength = value; } }
		public bool Q { get { return IsFixedPrecisionScale; } set { IsFixedPrecisionScale = value; } }
		public string D { get { return MaximumScale; } set { MaximumScale = value; } }
		public string p { get { return MinimumScale; } set { MinimumScale = value; } }
		public string[] y { get { return Aliases; } set { Aliases = value; } }
	}
}

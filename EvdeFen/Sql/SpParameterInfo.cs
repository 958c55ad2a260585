using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A parameter of a stored procedure: names, direction (paramType), data type (DbType
    /// number), sizes and flags.
    /// </summary>
    public class SpParameterInfo : IExtraInfo
    {
        /// <summary>
        /// The parameter's position as given by the caller; nothing here checks it against other
        /// parameters.
        /// </summary>
        private readonly int ordinal;
        private readonly string id;
        private readonly string catalogName;
        private readonly string schemaName;
        private readonly string procedureName;
        private readonly string parameterName;
        /// <summary>
        /// The direction of the parameter, kept as the number it was given.
        /// </summary>
        private readonly int paramType;
        /// <summary>
        /// A DbType number, the same kind of value as ResultDataType.DataType.
        /// </summary>
        private readonly int dataType;
        private readonly int columnSize;
        private readonly int precision;
        private readonly int scale;
        private readonly bool isNullable;
        private readonly bool isRequired;
        private readonly string dataTypeName;
        private readonly string description;
        /// <summary>
        /// Read by name through ExtraInfo.Get and listed through ExtraInfo.Names.
        /// </summary>
        private readonly IList<string> extras;

        public SpParameterInfo(int ordinal, string id, string catalogName, string schemaName, string procedureName, string parameterName, int paramType, int dataType, int columnSize, int precision, int scale, bool isNullable, bool isRequired, string dataTypeName, string description, IList<string> extras)
        {
            this.ordinal = ordinal;
            this.id = id;
            this.catalogName = catalogName;
            this.schemaName = schemaName;
            this.procedureName = procedureName;
            this.parameterName = parameterName;
            this.paramType = paramType;
            this.dataType = dataType;
            this.columnSize = columnSize;
            this.precision = precision;
            this.scale = scale;
            this.isNullable = isNullable;
            this.isRequired = isRequired;
            this.dataTypeName = dataTypeName;
            this.description = description;
            this.extras = extras;
        }

        /// <summary>
        /// Every field except the extras is taken from the arguments, so any value meant to stay
        /// the same must be passed in again. Only the extras come from source, through
        /// InfoUtilities.CloneExtraInfo.
        /// </summary>
        public static SpParameterInfo CreateFrom(SpParameterInfo source, int ordinal, string id, string catalogName, string schemaName, string procedureName, string parameterName, int paramType, int dataType, int columnSize, int precision, int scale, bool isNullable, bool isRequired, string dataTypeName, string description)
        {
            return new SpParameterInfo(ordinal, id, catalogName, schemaName, procedureName, parameterName, paramType, dataType, columnSize, precision, scale, isNullable, isRequired, dataTypeName, description, InfoUtilities.CloneExtraInfo(source));
        }

        public int GetOrdinal() { return ordinal; }
        public string GetId() { return id; }
        public string GetCatalogName() { return catalogName; }
        public string GetSchemaName() { return schemaName; }
        public string GetProcedureName() { return procedureName; }
        public string GetParameterName() { return parameterName; }
        /// <summary>
        /// Returns the same field as GetParameterName.
        /// </summary>
        public string GetName() { return parameterName; }
        public int GetParamType() { return paramType; }
        public int GetDataType() { return dataType; }
        public int GetColumnSize() { return columnSize; }
        public int GetPrecision() { return precision; }
        public int GetScale() { return scale; }
        public bool GetIsNullable() { return isNullable; }
        public bool GetIsRequired() { return isRequired; }
        public string GetDataTypeName() { return dataTypeName; }
        public string GetDescription() { return description; }

        public string GetExtraInfo(string infoName)
        {
            return ExtraInfo.Get(extras, infoName);
        }

        public string[] ListExtraInfoNames()
        {
            return ExtraInfo.Names(extras);
        }
    }
}

using System;
using System.Data;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A named value for a statement's @parameter: name (with or without its @), data type
    /// (System.Data.DbType number), direction and value.
    /// </summary>
    public class QueryParameter
    {
        private string name;
        private int dataType;
        // The parts read 0 in, 1 out, 2 in-out, 3 return value: a new parameter is an input.
        private int direction = 0;
        private object value;
        private string datetimeFormat;

        public QueryParameter(string name)
            : this(name, null)
        {
        }

        public QueryParameter(string name, object value)
        {
            this.name = name;
            this.value = value;
            // A null or DBNull value gets DbType.String as its type. Any other value takes the
            // type SqlValue infers from it.
            dataType = value == null || value is DBNull ? (int)DbType.String : new SqlValue(value).GetDataType();
        }

        /// <summary>
        /// The type is taken as given, with no inference from the value.
        /// </summary>
        public QueryParameter(string name, int dataType, object value)
        {
            this.name = name;
            this.dataType = dataType;
            this.value = value;
        }

        public QueryParameter(string name, int dataType, int direction, object value)
            : this(name, dataType, value)
        {
            this.direction = direction;
        }

        public QueryParameter(string name, int dataType, ParameterDirection direction, object value)
            : this(name, dataType, (int)direction, value)
        {
        }

        public string GetName()
        {
            return name;
        }

        public void SetName(string name)
        {
            this.name = name;
        }

        public object GetValue()
        {
            return value;
        }

        /// <summary>
        /// Returns the current value, the same as GetValue, so a SetValue changes what both return.
        /// </summary>
        public object GetOriginalValue()
        {
            return value;
        }

        public void SetValue(object value)
        {
            this.value = value;
        }

        public int GetDataType()
        {
            return dataType;
        }

        public void SetDataType(int dataType)
        {
            this.dataType = dataType;
        }

        public int GetDirection()
        {
            return direction;
        }

        public void SetDirection(int direction)
        {
            this.direction = direction;
        }

        public string GetDatetimeFormat()
        {
            return datetimeFormat;
        }

        public void SetDatetimeFormat(string format)
        {
            datetimeFormat = format;
        }

        /// <summary>
        /// Shares its field with GetDataType and SetDataType.
        /// </summary>
        public DbType DbType
        {
            get { return (DbType)dataType; }
            set { dataType = (int)value; }
        }

        public ParameterDirection Direction
        {
            get { return (ParameterDirection)direction; }
            set { direction = (int)value; }
        }

        public string GetValueAsString()
        {
            // The format applies only to DateTime values and uses the invariant culture, so
            // "yyyyMMdd" always yields eight digits. Other values, or a null format, go through
            // SqlValue with the data type.
            if (value is DateTime && datetimeFormat != null)
            {
                return ((DateTime)value).ToString(datetimeFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
            return new SqlValue(dataType, value, null).GetValueAsString();
        }

        /// <summary>
        /// True when this parameter answers to the name: case is ignored, and so is a leading
        /// @ or : on either side.
        /// </summary>
        public bool NameIs(string other)
        {
            return string.Equals(Bare(name), Bare(other), StringComparison.OrdinalIgnoreCase);
        }

        internal static string Bare(string text)
        {
            // Only one leading @ or : is stripped. For example, "@Id" and ":id" both answer to
            // "id", but "@@id" becomes "@id" and does not. Two null names compare equal.
            return text != null && text.Length > 0 && (text[0] == '@' || text[0] == ':') ? text.Substring(1) : text;
        }
    }
}

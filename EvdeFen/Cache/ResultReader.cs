using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace EvdeFen.Cache
{
    /// <summary>
    /// Reads the rows of a schema table (GetSchema) or of a provider's data reader, one at a
    /// time: S() moves to the next row and P() closes. The getters read a column of the current
    /// row by name; a column the row does not have, or a null, gives the fallback.
    /// </summary>
    public class ResultReader
    {
        private readonly DbDataReader reader;

        public ResultReader(DataTable table)
        {
            reader = table.CreateDataReader();
        }

        public ResultReader(DbDataReader reader)
        {
            this.reader = reader;
        }

        /// <summary>Moves to the next row; false after the last.</summary>
        public bool S()
        {
            return reader.Read();
        }

        public void P()
        {
            reader.Close();
        }

        /// <summary>The column as text, or null.</summary>
        public string J(string name)
        {
            return W(name, null);
        }

        /// <summary>The column as text, or the fallback.</summary>
        public string W(string name, string fallback)
        {
            object value = Value(name);
            return value == null ? fallback : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The column as a number, or 0.</summary>
        public int Y(string name)
        {
            return V(name, 0);
        }

        /// <summary>The column as a number, or the fallback.</summary>
        public int V(string name, int fallback)
        {
            object value = Value(name);
            return value == null ? fallback : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public short F(string name)
        {
            object value = Value(name);
            return value == null ? (short)0 : Convert.ToInt16(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The column as a flag: a bool, a non-zero number or the text true/yes/1.</summary>
        public bool x(string name)
        {
            object value = Value(name);
            if (value == null)
                return false;
            if (value is bool)
                return (bool)value;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            double number;
            if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                return number != 0;
            return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase);
        }

        private object Value(string name)
        {
            int ordinal;
            try
            {
                ordinal = reader.GetOrdinal(name);
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
            object value = reader.GetValue(ordinal);
            return value is DBNull ? null : value;
        }
    }
}

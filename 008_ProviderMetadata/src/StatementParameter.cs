/*
 * Describes one statement parameter and decides how its value is written into SQL text. A
 * parameter is written as a bare name, as an @variable for output directions, in quotes for
 * certain type codes, or as plain text. Three constructors cover value parameters, name-only
 * parameters, and parameters described by a type name, whose type code is derived through
 * PacketUtil.S.
 */
using System;

namespace ProviderMetadata
{
    internal class StatementParameter
    {
        /// <summary>
        /// A null value marks the parameter as null, so GetValueText returns the text NULL and
        /// IsQuoted returns false. The type name defaults to VARCHAR.
        /// </summary>
        public StatementParameter(string name, int paramType, int sqlType, string value)
        {
            this.name = name;
            this.direction = paramType;
            this.sqlType = sqlType;
            this.typeName = "VARCHAR";
            this.unsigned = false;
            this.columnSize = null;
            this.decimalDigits = null;
            this.nullable = null;
            this.value = value;
            if (value == null)
            {
                this.isNull = true;
            }
            this.nameOnly = false;
        }

        /// <summary>
        /// Only the name is set; every other field keeps its default value.
        /// </summary>
        public StatementParameter(string name)
        {
            this.name = name;
            this.nameOnly = true;
        }

        /// <summary>
        /// No value is stored and isNull stays false, so GetValueText returns null for these
        /// parameters.
        /// </summary>
        public StatementParameter(string name, int paramType, string typeName, bool unsigned, string columnSize, string decimalDigits, string nullable)
        {
            this.name = name;
            this.direction = paramType;
            this.sqlType = PacketUtil.S(typeName, unsigned);
            this.typeName = typeName;
            this.unsigned = unsigned;
            this.columnSize = columnSize;
            this.decimalDigits = decimalDigits;
            this.nullable = nullable;
            this.nameOnly = false;
        }

        public bool IsNameOnly()
        {
            return this.nameOnly;
        }

        public string GetName()
        {
            return this.name;
        }

        /// <summary>
        /// Returns the direction code given to the constructor, not the SQL type code.
        /// </summary>
        public int GetTypeCode()
        {
            return this.direction;
        }

        /// <summary>
        /// Returns the SQL type code that IsQuoted tests.
        /// </summary>
        public int GetSize()
        {
            return this.sqlType;
        }

        public string GetTypeName()
        {
            return this.typeName;
        }

        /// <summary>
        /// Returns the columnSize string from the type-name constructor; GetSchema and GetTable
        /// likewise return decimalDigits and nullable.
        /// </summary>
        public string GetCatalog()
        {
            return this.columnSize;
        }

        public string GetSchema()
        {
            return this.decimalDigits;
        }

        public string GetTable()
        {
            return this.nullable;
        }

        public string GetValueText()
        {
            if (this.isNull)
            {
                return "NULL";
            }
            return this.value;
        }

        /// <summary>
        /// Directions 2 and 3 are the values ParseDirection gives for OUT and INOUT.
        /// </summary>
        public bool IsOutput()
        {
            return this.direction == 2 || this.direction == 3;
        }

        /// <summary>
        /// Null parameters are not quoted, so NULL stays a keyword. Among non-null parameters, only
        /// the listed type codes are quoted.
        /// </summary>
        public bool IsQuoted()
        {
            if (this.isNull)
            {
                return false;
            }
            switch (this.sqlType)
            {
                case 11:
                case 15:
                case 19:
                case 247:
                case 248:
                case 253:
                case 254:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. Any other text, lowercase in included, maps
        /// to 1 like IN, and a null value throws NullReferenceException.
        /// </summary>
        public static int ParseDirection(string value)
        {
            int result;
            if (value.Equals("IN"))
            {
                result = 1;
            }
            else if (value.Equals("OUT"))
            {
                result = 2;
            }
            else if (value.Equals("INOUT"))
            {
                result = 3;
            }
            else
            {
                result = 1;
            }
            return result;
        }

        private int direction;

        private bool isNull;

        private string columnSize;

        private string decimalDigits;

        private string nullable;

        private int sqlType;

        private string typeName;

        private bool unsigned;

        private string name;

        private string value;

        private readonly bool nameOnly;
    }
}

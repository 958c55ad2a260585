using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// A value for a "?" or "@name" placeholder of an Excel command.
    /// </summary>
    public sealed class ExcelParameter : DbParameter
    {
        public ExcelParameter()
        {
        }

        /// <summary>
        /// The name is kept as given, with or without "@"; the collection's name lookups match both
        /// forms.
        /// </summary>
        public ExcelParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        /// <summary>
        /// String until set; ResetDbType goes back to this same default.
        /// </summary>
        public override DbType DbType { get; set; } = DbType.String;

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override string SourceColumn { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        public override int Size { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }
    }
}

using System;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.REST {
    /// <summary>
    /// A named value of a RESTCommand, bound to "@name" in its SQL.
    /// </summary>
    public class RESTParameter : DbParameter {
        /// <summary>
        /// Every parameter starts as an input string. ResetDbType restores this same type.
        /// </summary>
        public RESTParameter() {
            Direction = ParameterDirection.Input;
            DbType = DbType.String;
        }

        /// <summary>
        /// Chaining to this() sets the defaults before the name and value are assigned.
        /// </summary>
        public RESTParameter(string name, object value) : this() {
            ParameterName = name;
            Value = value;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        /// <summary>
        /// Kept equal to the constructor's default so a reset returns to the initial state.
        /// </summary>
        public override void ResetDbType() {
            DbType = DbType.String;
        }
    }
}

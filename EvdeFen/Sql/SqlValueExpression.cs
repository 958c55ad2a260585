using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A constant, or a parameter (@name, :name or ?) that evaluates to its bound value once
    /// SqlParser.BindParameters has given it one.
    /// </summary>
    public class SqlValueExpression : SqlExpression
    {
        private SqlValue value;
        private string parameterName;
        private bool isParameter;
        private System.Globalization.CultureInfo culture;

        public SqlValueExpression(SqlValue value)
        {
            this.value = value ?? SqlValue.GetNullValueInstance();
        }

        public SqlValueExpression(SqlValueType type, object value)
            : this(new SqlValue(type, value))
        {
        }

        /// <summary>
        /// A constant read in a culture; the culture goes along for later conversions.
        /// </summary>
        public SqlValueExpression(SqlValueType type, object value, System.Globalization.CultureInfo culture)
            : this(new SqlValue(type, value))
        {
            this.culture = culture;
        }

        public System.Globalization.CultureInfo GetCulture()
        {
            return culture;
        }

        /// <summary>
        /// Parameter reference: "@p1", ":p1" or "?".
        /// </summary>
        public SqlValueExpression(string parameterName)
            : this(parameterName, (SqlValue)null)
        {
        }

        public SqlValueExpression(string parameterName, SqlValue value)
        {
            this.parameterName = parameterName;
            this.isParameter = true;
            this.value = value;
        }

        public SqlValue GetValue()
        {
            return value ?? SqlValue.GetNullValueInstance();
        }

        public void SetValue(SqlValue value)
        {
            this.value = value;
        }

        /// <summary>
        /// Gives the expression a new value; a parameter stays a parameter, now bound to it.
        /// </summary>
        public void UpdateValue(SqlValue value)
        {
            this.value = value;
        }

        public bool IsParameter()
        {
            return isParameter;
        }

        public bool IsAnonymousParameter()
        {
            return isParameter && parameterName == "?";
        }

        public bool IsBound()
        {
            return !isParameter || value != null;
        }

        public string GetParameterName()
        {
            return parameterName;
        }

        /// <summary>
        /// The DbType number of the bound value; String (16) while unbound.
        /// </summary>
        public int GetParameterDataType()
        {
            return value == null ? (int)System.Data.DbType.String : value.GetDataType();
        }

        /// <summary>
        /// The parameter's name as these options write parameters (see
        /// RebuildOptions.SetParaNamePattern); as written when no options or pattern are given.
        /// </summary>
        public string GetValueAsNamedParameter(RebuildOptions options)
        {
            return SqlBuilder.FormatParameter(parameterName, options);
        }

        public SqlValue GetParameterValue()
        {
            return value;
        }

        public string GetParameterValueAsString()
        {
            return value == null ? null : value.GetValueAsString();
        }

        public override bool IsEvaluatable()
        {
            return IsBound();
        }

        public override SqlValue Evaluate()
        {
            return GetValue();
        }

        public override object Clone()
        {
            SqlValueExpression copy = new SqlValueExpression(value);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlExpression obj)
        {
            SqlValueExpression other = (SqlValueExpression)obj;
            value = other.value;
            parameterName = other.parameterName;
            isParameter = other.isParameter;
            culture = other.culture;
        }
    }
}

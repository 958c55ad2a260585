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

        public SqlValueExpression(SqlValue value)
        {
            this.value = value ?? SqlValue.GetNullValueInstance();
        }

        public SqlValueExpression(SqlValueType type, object value)
            : this(new SqlValue(type, value))
        {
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
        }
    }
}

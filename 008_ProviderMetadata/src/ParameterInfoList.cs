using System;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The output parameters of a procedure call: m adds one, x returns them, F finds one by name
    /// (case ignored).
    /// </summary>
    internal class ParameterInfoList : ExpressionList<SpParameterInfo>
    {
        public void m(SpParameterInfo parameter)
        {
            Add(parameter);
        }

        public SpParameterInfo[] x()
        {
            return ToArray();
        }

        /// <summary>The index of the parameter named so, or -1.</summary>
        public int F(string parameterName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].GetParameterName(), parameterName, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}

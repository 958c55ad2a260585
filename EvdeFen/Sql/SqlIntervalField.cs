/*
 * Pairs an interval field type with an array of parameter values, and supports deep cloning.
 */
using System;

namespace EvdeFen.Sql
{
    public sealed class SqlIntervalField : ISqlCloneable
    {
        private SqlIntervalFieldTypes _fieldType;
        private SqlValue[] _paras;

        public SqlIntervalField(SqlIntervalFieldTypes fieldType, SqlValue[] paras)
        {
            _fieldType = fieldType;
            _paras = paras;
        }

        public SqlIntervalFieldTypes GetFieldType()
        {
            return _fieldType;
        }

        /// <summary>
        /// Returns the array itself, so a caller's changes to its elements show up in this field.
        /// </summary>
        public SqlValue[] GetParas()
        {
            return _paras;
        }

        public Object Clone()
        {
            // Each element is cloned into a fresh array, so the copy shares no SqlValue with the
            // original.
            SqlValue[] arrCopy = new SqlValue[_paras.Length];
            for (int i = 0; i < arrCopy.Length; i++)
            {
                arrCopy[i] = (SqlValue)_paras[i].Clone();
            }

            SqlIntervalField copy = new SqlIntervalField(_fieldType, arrCopy);
            return copy;
        }
    }
}

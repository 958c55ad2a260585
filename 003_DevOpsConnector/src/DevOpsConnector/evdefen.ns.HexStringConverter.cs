/*
 * Converts a byte array value to text by putting "0x" in front of the text from
 * ConnectionSettings3.bfo.yX. Null becomes DBNull.Value, and any other type is rejected with a
 * DataAccessException.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class HexStringConverter : IValueConverter2 {
        public object ConvertValue(object obj,
            MergeOptions options) {
            if (obj == null) {
                return DBNull.Value;
            } else if (obj is byte[]) {
                try {
                    // Any failure while formatting is rethrown as a DataAccessException carrying
                    // the original message.
                    return "0x" + ConnectionSettings3.bfo.yX(obj);
                } catch (Exception ex) {
                    throw new DataAccessException("NumberValueCast", ex.Message);
                }
            } else {
                throw new DataAccessException("NumberValueCast",
                    "Could not cast the value to string with \"" +
                            obj.GetType().Name +
                            "\".");
            }
        }
    }
}

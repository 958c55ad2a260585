using System;
using EvdeFen.Sql;

namespace EvdeFen.Sql {
    static class SqlException {
        public static EvdeFenException Create(string code, string format, params string[] args) {
            // With no args the format is used as is, so braces in it need no escaping.
            return new EvdeFenException(code, args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }
}

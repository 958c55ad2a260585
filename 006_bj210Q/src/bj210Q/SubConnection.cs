using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A sub-connection that reads the rows of an INSERT's or DELETE's source table (ReadTempTable).</summary>
    class SubConnection {
        private readonly JiraDataConnection connection;
        public SubConnection(JiraDataConnection connection) { this.connection = connection; }
        /// <summary>The rows of a temporary table ("Issues#TEMP") that the connection holds; once read, the table is cleared.</summary>
        public SubQueryRows ReadTempTable(SqlTable table) {
            var temp = connection.GetMemory().Values.Get("temp:" + table.GetName()) as Tuple<string[], List<string[]>>;
            if (temp == null) {
                throw new Eq("500", "The table '" + table.GetName() + "' does not exist.");
            }
            connection.GetMemory().Values.Put("temp:" + table.GetName(), null);
            return new SubQueryRows(temp.Item1, temp.Item2);
        }

        /// <summary>Adds the VALUES rows of an INSERT into a temporary table to the rows the connection holds for it; the count added.</summary>
        public int Keep(SqlXsertStatement insert) {
            var temp = connection.GetMemory().Values.Get("temp:" + insert.GetTableName()) as Tuple<string[], List<string[]>>;
            var names = temp == null ? new List<string>() : temp.Item1.ToList();
            var rows = temp == null ? new List<string[]>() : temp.Item2;
            foreach (var name in Names(insert).Where(n => !names.Exists(k => Vo.ao(k, n)))) {
                names.Add(name);
            }
            var at = Names(insert).Select(n => names.FindIndex(k => Vo.ao(k, n))).ToArray();
            for (int r = 0; r < rows.Count; r++) {
                var row = rows[r];
                Array.Resize(ref row, names.Count);
                rows[r] = row;
            }
            foreach (var values in Rows(insert)) {
                var row = new string[names.Count];
                for (int i = 0; i < at.Length; i++) { row[at[i]] = values[i]; }
                rows.Add(row);
            }
            connection.GetMemory().Values.Put("temp:" + insert.GetTableName(), Tuple.Create(names.ToArray(), rows));
            return insert.GetValues().Size();
        }

        /// <summary>The names of an INSERT's columns.</summary>
        public static string[] Names(SqlXsertStatement insert) {
            return insert.GetColumns().Select(c => c.GetColumnName()).ToArray();
        }

        /// <summary>The VALUES rows of an INSERT, each value as a string (null for NULL).</summary>
        public static List<string[]> Rows(SqlXsertStatement insert) {
            return insert.GetValues().Select(row => row.Select(e => e.Evaluate()).Select(v => v == null || v.IsNull() ? null : v.GetValueAsString()).ToArray()).ToList();
        }
    }
}

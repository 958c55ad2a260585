using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A sub-connection that reads the rows of an INSERT's or DELETE's source table (v).</summary>
    class rA {
        private readonly Sq connection;
        public rA(Sq connection) { this.connection = connection; }
        /// <summary>The rows of a temporary table ("Issues#TEMP") that the connection holds.</summary>
        public iG v(SqlTable table) {
            var temp = connection.CR().Values.b("temp:" + table.GetName()) as Tuple<string[], List<string[]>>;
            if (temp == null) {
                throw new Eq("500", "The table '" + table.GetName() + "' does not exist.");
            }
            return new iG(temp.Item1, temp.Item2);
        }
    }
}

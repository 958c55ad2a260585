using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// One statement of a batch with the parameter sets queued on it (sl), and the affected row
    /// count (m) and error (F) of each set once it ran (t records them in order).
    /// </summary>
    internal abstract class ExecutionRequest
    {
        private readonly DataStatement statement;
        private readonly SqlParser query;
        private readonly List<QueryParameterCollection> sets = new List<QueryParameterCollection>();
        private readonly List<int> affectedRows = new List<int>();
        private readonly List<Exception> errors = new List<Exception>();

        protected ExecutionRequest(DataStatement statement, SqlParser query)
        {
            this.statement = statement;
            this.query = query;
        }

        /// <summary>The query the statement was made from.</summary>
        public SqlParser n() { return query; }

        /// <summary>The statement.</summary>
        public DataStatement O() { return statement; }

        /// <summary>Queues a parameter set.</summary>
        public void sl(QueryParameterCollection parameters)
        {
            sets.Add(parameters ?? new QueryParameterCollection());
        }

        /// <summary>The count of parameter sets.</summary>
        public int D() { return sets.Count; }

        /// <summary>The prepared result of the statement, or null.</summary>
        public PreparedResult m() { return statement.GetPreparedResult(); }

        /// <summary>The affected row count of a set.</summary>
        public int m(int index) { return index < affectedRows.Count ? affectedRows[index] : 0; }

        /// <summary>The error of a set, or null.</summary>
        public Exception F(int index) { return index < errors.Count ? errors[index] : null; }

        /// <summary>Records the result of the next set.</summary>
        public void t(int rows, Exception error)
        {
            affectedRows.Add(rows);
            errors.Add(error);
        }

        /// <summary>
        /// The query commands of every set, one COM_QUERY packet each, written back to back.
        /// </summary>
        public Asn1Writer I()
        {
            Asn1ByteWriter writer = new Asn1ByteWriter();
            Encoding encoding = statement.GetSessionConnection().GetSession().m();
            for (int i = 0; i < sets.Count; i++)
            {
                PacketWriter packet = new PacketWriter();
                PacketUtil.m(Text(i), statement.GetSessionConnection().GetSession().R(), packet);
                writer.Write(packet.D(0));
            }
            return writer;
        }

        /// <summary>The statement text with the values of a set in place of its parameters.</summary>
        protected internal string Text(int index)
        {
            return Bind(statement.GetSqlText(), sets[index]);
        }

        /// <summary>
        /// Puts the values in place of the ? markers (by position) and the @name markers (by
        /// name) outside quoted text; an @name with no parameter stays (a user variable).
        /// </summary>
        internal static string Bind(string sql, QueryParameterCollection parameters)
        {
            StringBuilder result = new StringBuilder(sql.Length + 32);
            int position = 0;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '`')
                {
                    int end = i + 1;
                    while (end < sql.Length && sql[end] != c)
                        end += sql[end] == '\\' && c != '`' ? 2 : 1;
                    end = Math.Min(end + 1, sql.Length);
                    result.Append(sql, i, end - i);
                    i = end;
                }
                else if (c == '?')
                {
                    result.Append(Literal(position < parameters.Size() ? parameters.Get(position).GetValue() : null));
                    position++;
                    i++;
                }
                else if (c == '@' && i + 1 < sql.Length && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_'))
                {
                    int end = i + 1;
                    while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
                        end++;
                    QueryParameter parameter = parameters.Get(sql.Substring(i + 1, end - i - 1));
                    result.Append(parameter == null ? sql.Substring(i, end - i) : Literal(parameter.GetValue()));
                    i = end;
                }
                else
                {
                    result.Append(c);
                    i++;
                }
            }
            return result.ToString();
        }

        /// <summary>The value as a MySQL literal.</summary>
        internal static string Literal(object value)
        {
            if (value == null || value is DBNull)
                return "NULL";
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is byte[])
            {
                StringBuilder hex = new StringBuilder("X'");
                foreach (byte b in (byte[])value)
                    hex.Append(b.ToString("X2"));
                return hex.Append("'").ToString();
            }
            if (value is DateTime)
                return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return "'" + text.Replace("\\", "\\\\").Replace("'", "''") + "'";
        }
    }
}

using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// A batch rewritten into as few statements as it can be (RewriteBatchedStatements on): the
    /// sets of an INSERT ... VALUES (...) become one multi-row INSERT; other statements go one
    /// per set. t(i) is statement i, S the count before the last one, W the last one. A is the
    /// statement the batch runs on.
    /// </summary>
    internal class ParameterBatch : ExecutionRequest
    {
        internal readonly DataStatement A;
        private List<string> texts;

        public ParameterBatch(DataStatement statement, SqlParser query) : base(statement, query)
        {
            A = statement;
        }

        /// <summary>The count of statements sent before the last.</summary>
        public int S()
        {
            return Texts().Count - 1;
        }

        /// <summary>Statement i.</summary>
        public string t(int index)
        {
            return Texts()[index];
        }

        /// <summary>The last statement.</summary>
        public string W()
        {
            List<string> all = Texts();
            return all[all.Count - 1];
        }

        private List<string> Texts()
        {
            if (texts != null)
                return texts;
            texts = new List<string>();
            int values = ValuesIndex(O().GetSqlText());
            if (values < 0 || n() == null || n().GetStatementType() != StatementType.INSERT)
            {
                for (int i = 0; i < D(); i++)
                    texts.Add(Text(i));
                return texts;
            }
            StringBuilder insert = new StringBuilder();
            for (int i = 0; i < D(); i++)
            {
                string text = Text(i);
                int start = ValuesIndex(text);
                if (i == 0)
                    insert.Append(text);
                else
                    insert.Append(", ").Append(text.Substring(start).Trim());
            }
            texts.Add(insert.ToString());
            return texts;
        }

        /// <summary>Where the row after VALUES starts (outside quoted text), or -1.</summary>
        private static int ValuesIndex(string sql)
        {
            char quote = '\0';
            for (int i = 0; i + 6 <= sql.Length; i++)
            {
                char c = sql[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    continue;
                }
                if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                    continue;
                }
                if (string.Compare(sql, i, "VALUES", 0, 6, System.StringComparison.OrdinalIgnoreCase) == 0
                    && (i == 0 || !char.IsLetterOrDigit(sql[i - 1])) && (i + 6 == sql.Length || !char.IsLetterOrDigit(sql[i + 6])))
                    return i + 6;
            }
            return -1;
        }
    }
}

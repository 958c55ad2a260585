using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Reads SQL text token by token. Comments are skipped; '...' (and N'...') are strings,
    /// [..], "..." and `...` quoted identifiers, @name, :name and ? parameters.
    /// </summary>
    public class SqlTokenizer
    {
        /// <summary>
        /// The lookup is case-insensitive, so "select" and "SELECT" both read as keywords. NULL,
        /// TRUE and FALSE are classified before this lookup.
        /// </summary>
        private static readonly HashSet<string> KEYWORDS = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "GROUP", "BY", "HAVING", "ORDER", "LIMIT", "OFFSET", "TOP", "UNION", "ALL",
            "EXCEPT", "INTERSECT", "MINUS", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "NATURAL",
            "ON", "AS", "AND", "OR", "NOT", "IN", "IS", "LIKE", "BETWEEN", "EXISTS", "INSERT", "INTO", "VALUES",
            "UPDATE", "SET", "DELETE", "UPSERT", "EXEC", "EXECUTE", "CALL", "CREATE", "DROP", "ALTER", "TABLE",
            "CACHE", "REPLICATE", "DISTINCT", "CASE", "WHEN", "THEN", "ELSE", "END", "ASC", "DESC", "WITH",
            "APPLY", "FETCH", "ESCAPE", "OVER", "PARTITION", "NULLS", "GETDELETED", "KILL", "ANY", "SOME", "USING",
            "VIEW", "MERGE", "USING", "MATCHED", "COPY"
        };

        private readonly string text;
        private int position;
        private readonly SqlCollection<SqlValueExpression> parameters = new SqlCollection<SqlValueExpression>();
        private int markedStart;
        private SqlToken lastToken;
        private SqlToken currentToken;

        public SqlTokenizer(string text)
        {
            // Null text reads as an empty statement whose first token is already the end.
            this.text = text ?? "";
        }

        public string GetInputText()
        {
            return text;
        }

        /// <summary>
        /// The text from the last MarkStart (or the start) to the end of the last token read, as
        /// written.
        /// </summary>
        public string GetStatementText()
        {
            // Throws if the position was backtracked before the mark. The text ends at the last
            // token read, so trailing blanks and comments are left out.
            return text.Substring(markedStart, position - markedStart);
        }

        public void MarkStart()
        {
            markedStart = position;
        }

        public int CurrentPosition()
        {
            return position;
        }

        public void Backtrack(int newPosition)
        {
            // Only the position moves; LastToken and the token NextToken last returned are not
            // rewound.
            position = newPosition;
        }

        public bool EOF()
        {
            return LookaheadToken2().IsEmpty();
        }

        public SqlToken NextToken()
        {
            // At the end the position stays put, so repeated calls keep returning the empty token.
            SqlToken token = Scan(position);
            if (!token.IsEmpty())
            {
                position = token.EndPosition;
            }
            lastToken = currentToken;
            currentToken = token;
            return token;
        }

        /// <summary>
        /// The token read before the one NextToken last returned (null before the second read).
        /// </summary>
        public SqlToken LastToken()
        {
            return lastToken;
        }

        public SqlToken LookaheadToken2()
        {
            // Scans afresh from the position on every call without consuming anything. A character
            // that can start no token throws here too.
            return Scan(position);
        }

        /// <summary>
        /// Reads the next token and fails unless it is the expected keyword or symbol.
        /// </summary>
        public SqlToken EnsureNextToken(string expected)
        {
            SqlToken token = LookaheadToken2();
            if (!token.Equals(expected))
            {
                throw MalformedSql("Expected '" + expected + "'" + (token.IsEmpty() ? " but the statement ended." : " but found '" + token + "'."));
            }
            return NextToken();
        }

        /// <summary>
        /// Reads a name: an identifier, a quoted identifier, or a keyword used as a name.
        /// </summary>
        public SqlToken NextIdentifier()
        {
            SqlToken token = LookaheadToken2();
            if (token.IsEmpty() || (token.Kind != TokenKind.Identifier && token.Kind != TokenKind.Keyword))
            {
                throw MalformedSql(token.IsEmpty() ? "Expected a name but the statement ended." : "Expected a name but found '" + token + "'.");
            }
            return NextToken();
        }

        /// <summary>
        /// The syntax error to throw, saying where reading stopped.
        /// </summary>
        public DataAccessException MalformedSql(string message)
        {
            SqlToken at = LookaheadToken2();
            // The reported position is the start of the next unread token, or the text length at
            // the end.
            int where = at.IsEmpty() ? text.Length : at.Position;
            string near = at.IsEmpty() ? "end of statement" : "'" + at + "'";
            return new SqlSyntaxException("Malformed SQL Statement: " + message + " At position " + where + ", near " + near + ".\r\nStatement:" + text, where);
        }

        public DataAccessException NotImplemented(string message)
        {
            return new DataAccessException("NotImplemented", message);
        }

        internal void AddParameter(SqlValueExpression parameter)
        {
            parameters.Add(parameter);
        }

        /// <summary>
        /// The parameter nodes read so far, in text order.
        /// </summary>
        public SqlCollection<SqlValueExpression> GetParameters()
        {
            // This is the live list, not a copy.
            return parameters;
        }

        private SqlToken Scan(int start)
        {
            int i = SkipBlanks(start);
            if (i >= text.Length)
            {
                return SqlToken.Empty;
            }
            char c = text[i];
            // Checked before names, so N'abc' is one string token starting at the N, with the
            // prefix dropped from the value.
            if ((c == 'N' || c == 'n') && i + 1 < text.Length && text[i + 1] == '\'')
            {
                SqlToken str = ReadQuoted(i + 1, '\'', TokenKind.Str);
                return new SqlToken(TokenKind.Str, str.Value, i, str.EndPosition);
            }
            if (c == '\'')
            {
                return ReadQuoted(i, '\'', TokenKind.Str);
            }
            if (c == '"')
            {
                return ReadQuoted(i, '"', TokenKind.Identifier);
            }
            if (c == '`')
            {
                return ReadQuoted(i, '`', TokenKind.Identifier);
            }
            if (c == '[')
            {
                return ReadQuoted(i, ']', TokenKind.Identifier);
            }
            // ".5" is a number, while "." before a non-digit becomes a Dot token.
            if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
            {
                return ReadNumber(i);
            }
            // A colon right after another colon never starts a parameter, so a "::" cast is not
            // read as ":name".
            if (c == '@' || (c == ':' && i + 1 < text.Length && IsNameStart(text[i + 1]) && (i == 0 || text[i - 1] != ':')))
            {
                int end = i + 1;
                // Only "@@" names may contain dots, and only before a name character, as in
                // "@@a.b". A lone "@" is a parameter token of its own.
                bool system = c == '@' && i + 1 < text.Length && text[i + 1] == '@';
                while (end < text.Length && (IsNamePart(text[end]) || text[end] == '@' || (system && text[end] == '.' && end + 1 < text.Length && IsNameStart(text[end + 1]))))
                {
                    end++;
                }
                return new SqlToken(TokenKind.Parameter, text.Substring(i, end - i), i, end);
            }
            if (c == '?')
            {
                return new SqlToken(TokenKind.Parameter, "?", i, i + 1);
            }
            if (IsNameStart(c))
            {
                int end = i + 1;
                // A "!" joining two name parts stays in the name (Sheet!Column, Notes!RTF).
                while (end < text.Length && (IsNamePart(text[end]) || (text[end] == '!' && end + 1 < text.Length && IsNameStart(text[end + 1]))))
                {
                    end++;
                }
                string word = text.Substring(i, end - i);
                // NULL, TRUE and FALSE get their own kinds ahead of the keyword check.
                TokenKind kind = string.Equals(word, "NULL", StringComparison.OrdinalIgnoreCase) ? TokenKind.Null
                    : string.Equals(word, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(word, "FALSE", StringComparison.OrdinalIgnoreCase) ? TokenKind.Bool
                    : KEYWORDS.Contains(word) ? TokenKind.Keyword : TokenKind.Identifier;
                return new SqlToken(kind, word, i, end);
            }
            if (c == '(')
            {
                return new SqlToken(TokenKind.Open, "(", i, i + 1);
            }
            if (c == ')')
            {
                return new SqlToken(TokenKind.Close, ")", i, i + 1);
            }
            if (c == '.')
            {
                return new SqlToken(TokenKind.Dot, ".", i, i + 1);
            }
            // Two-character operators are tried first, so "<=" is not split into "<" and "=".
            if (i + 1 < text.Length)
            {
                string two = text.Substring(i, 2);
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "==" || two == "::")
                {
                    return new SqlToken(TokenKind.Operator, two, i, i + 2);
                }
            }
            if ("=<>+-*/%,;&|^~!:{}".IndexOf(c) >= 0)
            {
                return new SqlToken(TokenKind.Operator, c.ToString(), i, i + 1);
            }
            throw new SqlSyntaxException("Malformed SQL Statement: Unexpected character '" + c + "' at position " + i + ".\r\nStatement:" + text, i);
        }

        private int SkipBlanks(int i)
        {
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                }
                else if (text[i] == '-' && i + 1 < text.Length && text[i + 1] == '-')
                {
                    // A "--" comment runs to the newline, which the next pass skips as whitespace.
                    // Without a newline it runs to the end of the text.
                    while (i < text.Length && text[i] != '\n')
                    {
                        i++;
                    }
                }
                else if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? text.Length : end + 2;
                }
                else
                {
                    break;
                }
            }
            return i;
        }

        private SqlToken ReadQuoted(int start, char close, TokenKind kind)
        {
            StringBuilder value = new StringBuilder();
            int i = start + 1;
            while (true)
            {
                if (i >= text.Length)
                {
                    throw new SqlSyntaxException("Malformed SQL Statement: Unterminated quoted text starting at position " + start + ".\r\nStatement:" + text, start);
                }
                if (text[i] == close)
                {
                    // A doubled closing character is an escaped one: 'it''s' reads as it's. For
                    // brackets, only "]]" escapes.
                    if (i + 1 < text.Length && text[i + 1] == close)
                    {
                        value.Append(close);
                        i += 2;
                        continue;
                    }
                    break;
                }
                value.Append(text[i]);
                i++;
            }
            // The token spans from the opening quote to just past the closing one; identifiers
            // also remember both quote characters.
            SqlToken token = new SqlToken(kind, value.ToString(), start, i + 1);
            if (kind == TokenKind.Identifier)
            {
                token.WasQuoted = true;
                token.OpenQuote = text[start].ToString();
                token.CloseQuote = close.ToString();
            }
            return token;
        }

        private SqlToken ReadNumber(int start)
        {
            int i = start;
            while (i < text.Length && char.IsDigit(text[i]))
            {
                i++;
            }
            // A dot followed by a name character is left for a Dot token, so "1.x" reads as 1,
            // ".", x.
            if (i < text.Length && text[i] == '.' && !(i + 1 < text.Length && IsNameStart(text[i + 1])))
            {
                i++;
                while (i < text.Length && char.IsDigit(text[i]))
                {
                    i++;
                }
            }
            if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
            {
                int j = i + 1;
                if (j < text.Length && (text[j] == '+' || text[j] == '-'))
                {
                    j++;
                }
                // The exponent is taken only if digits follow. "2.5e-3" is one token, but "3e"
                // reads as 3 followed by the name e.
                if (j < text.Length && char.IsDigit(text[j]))
                {
                    i = j;
                    while (i < text.Length && char.IsDigit(text[i]))
                    {
                        i++;
                    }
                }
            }
            return new SqlToken(TokenKind.Number, text.Substring(start, i - start), start, i);
        }

        private static bool IsNameStart(char c)
        {
            // "#" and "$" may start names, so "#tmp" reads as one identifier.
            return char.IsLetter(c) || c == '_' || c == '#' || c == '$';
        }

        private static bool IsNamePart(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$';
        }
    }
}

using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// One token of SQL text. Quoted identifiers keep their quote characters apart from the
    /// value. Equals compares keywords and names without case.
    /// </summary>
    public class SqlToken
    {
        public static readonly SqlToken Empty = new SqlToken(TokenKind.Identifier, "", -1, -1);

        public static readonly SqlToken Dot = new SqlToken(TokenKind.Dot, ".", -1, -1);

        public SqlToken(TokenKind kind, string value, int position, int endPosition)
        {
            Kind = kind;
            Value = value;
            Position = position;
            EndPosition = endPosition;
        }

        public TokenKind Kind { get; private set; }

        public string Value { get; private set; }

        public bool WasQuoted { get; internal set; }

        public string OpenQuote { get; internal set; }

        public string CloseQuote { get; internal set; }

        /// <summary>
        /// Index of the token's first character in the statement text.
        /// </summary>
        public int Position { get; private set; }

        public int EndPosition { get; private set; }

        public bool IsEmpty()
        {
            return Position < 0;
        }

        public bool IsParameter()
        {
            return Kind == TokenKind.Parameter;
        }

        public bool Equals(string text)
        {
            return !IsEmpty() && !WasQuoted && Kind != TokenKind.Str && string.Equals(Value, text, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same kind and text (without case), wherever the tokens stand: compares a read token
        /// with a sample such as Dot.
        /// </summary>
        public bool Equals(SqlToken other)
        {
            return other != null && !IsEmpty() && Kind == other.Kind && WasQuoted == other.WasQuoted && string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return WasQuoted ? OpenQuote + Value + CloseQuote : Kind == TokenKind.Str ? "'" + Value + "'" : Value;
        }
    }
}

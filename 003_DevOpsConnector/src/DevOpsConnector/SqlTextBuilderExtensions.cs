using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// The short names this part calls on SqlTextBuilder: Uj appends, L and GetLength give the
    /// length, a cuts to a length, KB inserts, q finds, X replaces a range, G sets one character.
    /// </summary>
    internal static class SqlTextBuilderExtensions
    {
        public static SqlTextBuilder Uj(this SqlTextBuilder builder, string text) { return builder.Append(text); }
        public static SqlTextBuilder Uj(this SqlTextBuilder builder, char c) { return builder.Append(c); }
        public static SqlTextBuilder Uj(this SqlTextBuilder builder, object value) { return builder.Append(value); }
        public static int L(this SqlTextBuilder builder) { return builder.Length(); }
        public static int GetLength(this SqlTextBuilder builder) { return builder.Length(); }
        public static void a(this SqlTextBuilder builder, int length) { builder.SetLength(length); }
        public static SqlTextBuilder KB(this SqlTextBuilder builder, int index, string text) { return builder.Insert(index, text); }
        public static int q(this SqlTextBuilder builder, string text) { return builder.ToString().IndexOf(text, System.StringComparison.Ordinal); }

        // Replaces the characters from start up to (not including) end.
        public static SqlTextBuilder X(this SqlTextBuilder builder, int start, int end, string text)
        {
            string current = builder.ToString();
            if (end > current.Length)
            {
                end = current.Length;
            }
            builder.SetLength(start);
            return builder.Append(text).Append(current.Substring(end));
        }

        public static void G(this SqlTextBuilder builder, int index, char c)
        {
            builder.X(index, index + 1, c.ToString());
        }
    }
}

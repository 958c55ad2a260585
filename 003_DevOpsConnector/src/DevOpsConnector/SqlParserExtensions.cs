using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// The statement kinds only this part reads from a parser: the LOCAL view statements its
    /// view stores keep.
    /// </summary>
    internal static class SqlParserExtensions
    {
        public static SqlCreateViewStatement GetCreateView(this SqlParser parser)
        {
            return parser.GetStatement() as SqlCreateViewStatement;
        }

        public static SqlAlterViewStatement GetAlterView(this SqlParser parser)
        {
            return parser.GetStatement() as SqlAlterViewStatement;
        }
    }
}

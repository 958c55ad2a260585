namespace EvdeFen.Sql
{
    /// <summary>
    /// One bound of a window frame; the offset is set for PRECEDING and FOLLOWING only.
    /// </summary>
    public sealed class WinFrameOption
    {
        private readonly WinFrameOptionType optionType;
        private readonly SqlExpression offset;

        public WinFrameOption(WinFrameOptionType optionType, SqlExpression offset)
        {
            this.optionType = optionType;
            this.offset = offset;
        }

        public WinFrameOptionType GetOptionType()
        {
            return optionType;
        }

        public SqlExpression GetOffset()
        {
            return offset;
        }
    }
}

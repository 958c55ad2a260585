namespace EvdeFen.Sql
{
    /// <summary>
    /// The direction numbers of SpParameterInfo.GetParamType().
    /// </summary>
    public static class DbParameterType
    {
        public const int IN = 0;
        public const int OUT = 1;
        public const int INOUT = 2;
    }
}

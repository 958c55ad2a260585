namespace EvdeFen.Sql
{
    /// <summary>
    /// Kind of a parsed statement. The parts spell the common kinds two ways (Select and
    /// SELECT...); both names carry the same value.
    /// </summary>
    public enum StatementType
    {
        UNKNOWN,
        UNPARSED,
        SELECT,
        INSERT,
        UPDATE,
        DELETE,
        UPSERT,
        SELECTINTO,
        EXEC,
        CALL,
        CREATE,
        CREATEVIEW,
        DROP,
        ALTERTABLE,
        ALTERVIEW,
        CACHE,
        CHECKCACHE,
        REPLICATE,
        MERGE,
        GETDELETED,
        KILL,
        LOAD,
        MEMORYQUERY,
        PASSTHROUGH,
        Select = SELECT,
        Insert = INSERT,
        Update = UPDATE,
        Delete = DELETE,
        Upsert = UPSERT
    }
}

namespace ProviderMetadata
{
    /// <summary>
    /// A result that tells its row count and position (MySqlResultSet).
    /// </summary>
    internal interface IResultStatus
    {
        int GetRowsAffected();
        int GetCurrentRow();
    }
}

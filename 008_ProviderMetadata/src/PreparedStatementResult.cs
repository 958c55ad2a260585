using EvdeFen.Sql;

namespace ProviderMetadata {
  /// <summary>
  /// Prepared result that also carries the index of the generated key column
  /// </summary>
  internal sealed class PreparedStatementResult : PreparedResult {
    /// <summary>
    /// Stays -1 unless the constructor is given another index.
    /// </summary>
    private int generatedKeyIndex = -1;

    public PreparedStatementResult(MetaInfo[] _metaInfo, PreparedParameterInfo[] _ppis, int _generatedKeyIndex) : base(_metaInfo, _ppis) {
      this.generatedKeyIndex = _generatedKeyIndex;
    }

    /// <summary>
    /// Returns the generated key column index passed at construction.
    /// </summary>
    public int GetOrdinal() {
      return this.generatedKeyIndex;
    }
  }
}

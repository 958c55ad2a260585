/*
 * Query parameter that passes the same string as both base constructor arguments.
 */
namespace ProviderMetadata {
  internal sealed class StringQueryParameter : EvdeFen.Sql.QueryParameter {

    public StringQueryParameter(string p_value) : base(p_value, p_value) {
    }
  }
}

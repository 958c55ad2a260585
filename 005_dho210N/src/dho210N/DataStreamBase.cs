namespace dho210N {
  /// <summary>Written from its callers in this part, which use only the type itself.</summary>
  internal class DataStreamBase {
  }
}

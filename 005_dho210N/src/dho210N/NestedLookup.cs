/*
 * Holds one static wQJ of wQJ tables, shared by all instances, plus a wQJ per instance.
 */
namespace dho210N {
  internal partial class NestedLookup {
    private static wQJ<string, wQJ<string, string>> groupTables;
    private wQJ<string, string> entries = new wQJ<string, string>();
    /// <summary>
    /// Private, so only NestedLookup's own code can create instances.
    /// </summary>
    private NestedLookup() {}
  }
}

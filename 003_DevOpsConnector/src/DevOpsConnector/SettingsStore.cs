using DevOpsConnector;
namespace DevOpsConnector {
    internal partial class SettingsStore {
        /// <summary>
        /// One table shared by every instance: named groups of text settings.
        /// </summary>
        private static CacheDictionary<string, CacheDictionary<string, string>> sharedSections;
        /// <summary>
        /// This instance's own key–value pairs, separate from the shared groups.
        /// </summary>
        private CacheDictionary<string, string> entries = new CacheDictionary<string, string>();
        private SettingsStore() {
        }
    }
}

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
        private string schema;

        private SettingsStore() {
        }

        /// <summary>
        /// The store of a schema (the part ships one, AzureDevOps).
        /// </summary>
        public static SettingsStore Create(string schema) {
            SettingsStore store = new SettingsStore();
            store.schema = schema;
            return store;
        }

        /// <summary>
        /// Whether the schema ships the script of that file name (in the Tables folder beside the
        /// assembly).
        /// </summary>
        public bool w(string fileName) {
            string folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath), "Tables");
            return !StringUtil.QL(fileName) && System.IO.File.Exists(System.IO.Path.Combine(folder, fileName));
        }
    }
}

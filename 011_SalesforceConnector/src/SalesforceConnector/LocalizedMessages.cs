/*
 * Keeps one shared instance with a small translation table. TranslateLabel swaps a label for its
 * stored translation only when the language equals ResourceSetup.c and the stored text is
 * non-empty; otherwise the label comes back unchanged.
 */
namespace SalesforceConnector {
    internal class LocalizedMessages : BaseMessages {
        public static LocalizedMessages Instance;
        static LocalizedMessages() {
            Instance = new LocalizedMessages();
        }
        private NameDictionary<string, string> translations = null;
        protected internal LocalizedMessages() {
            translations = new NameDictionary<string, string>();
            translations.Nv("Label {0} corresponds to this field.", "'{0}' ラベルはこのフィールドに一致します。");
        }
        public string TranslateLabel(string language, string label) {
            string result = label;
            // language must be non-null, since Equals is called on it.
            if (language.Equals(ResourceSetup.c)) {
                string translated = translations.U(label);
                if (!StringUtil.IsNullOrEmpty(translated)) {
                    result = translated;
                }
            }
            return result;
        }

        public static string FormatMessage(string key, params object[] args)
        {
            return ResourceSetup.p(Instance, key, args);
        }
    }
}

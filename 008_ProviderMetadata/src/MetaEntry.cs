/*
 * Plain data holder pairing a name and caption with a target.
 */
namespace ProviderMetadata {
    internal class MetaEntry {
        public string Name;

        public string Caption;

        public MetaTarget Target;

        public MetaEntry() {
        }
    }
}

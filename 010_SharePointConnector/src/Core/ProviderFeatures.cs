using System.Collections.Generic;

namespace SharePointConnector
{
    /// <summary>
    /// The numbered provider features ProviderRegistry switches on.
    /// </summary>
    internal static class ProviderFeatures
    {
        /// <summary>
        /// Process-wide and shared by every caller, so each access locks it. A feature never set
        /// reads as disabled.
        /// </summary>
        private static readonly Dictionary<int, bool> features = new Dictionary<int, bool>();

        public static void Enable(int feature, bool enabled)
        {
            lock (features)
            {
                features[feature] = enabled;
            }
        }

        public static bool IsEnabled(int feature)
        {
            bool enabled;
            lock (features)
            {
                return features.TryGetValue(feature, out enabled) && enabled;
            }
        }
    }
}

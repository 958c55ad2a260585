using System;
using System.Text;

namespace EvdeFen.JIRA {
    static class StringHelper {
        public static bool StringInsensitiveEquals(string a, string b) {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static string[] Split(string text, string separator) {
            // Null text throws here. Empty pieces are kept, so "a,,b" split on "," gives three
            // parts.
            return text.Split(new[] { separator }, StringSplitOptions.None);
        }

        public static bool ConvertToBoolean(string value, bool defaultValue) {
            if (string.IsNullOrEmpty(value)) {
                return defaultValue;
            }
            // Any other text, including "false", "0" or "on", gives false. The default applies
            // only to null or empty.
            return StringInsensitiveEquals(value, "true") || value == "1" || StringInsensitiveEquals(value, "yes");
        }

        public static string Encode(string text) {
            // Null encodes the same as empty.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        public static string Coalesce(string a, string b) {
            return string.IsNullOrEmpty(a) ? b : a;
        }

        public static string ExceptionToString(Exception ex) {
            return ex.Message;
        }

        public static string UrlEncode(string text) {
            return Uri.EscapeDataString(text ?? "");
        }
    }
}

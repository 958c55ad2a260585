using System;

namespace EvdeFen.JIRA {
    /// <summary>Parses "name=value;name2=value2" (as in SSOProperties) into a CollectionHelper.</summary>
    static class PropertyParser {
        public static CollectionHelper Parse(string text) {
            var result = new CollectionHelper();
            foreach (var part in (text ?? "").Split(';')) {
                int eq = part.IndexOf('=');
                // Parts without '=', or starting with it, are skipped. Only the first '=' splits,
                // so "a=b=c" gives a the value "b=c".
                if (eq > 0) {
                    result.Set(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim());
                }
            }
            return result;
        }
    }
}

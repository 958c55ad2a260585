using System;

namespace bj210Q {
    /// <summary>Runtime options ("UseFIPSCompliantAPI=true").</summary>
    class n {
        internal static readonly LookupMap<string, string> Options = new LookupMap<string, string>();
        public void F(string option) {
            // The option is split at the first '=', so "a=b=c" gives key "a" and value "b=c".
            int eq = option.IndexOf('=');
            Options.Put(option.Substring(0, eq), option.Substring(eq + 1));
        }
    }
}

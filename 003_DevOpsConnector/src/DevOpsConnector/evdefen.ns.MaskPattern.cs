/*
 * Parses a small pattern language and uses it to filter strings character by character. The
 * constructor reads bracketed character classes into included ranges, or into excluded ranges when
 * the class starts with '^', and it also reads a braced length spec. Apply then keeps allowed
 * characters, replaces the rest with '_' when '_' is itself allowed, and stops at the maximum
 * length. A range is added to its list as soon as its low character is read; a following dash and
 * character fill in the high end.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class MaskPattern {
        /// <summary>
        /// One character, or an inclusive range when High is set. A High of '\0' marks a
        /// single-character entry.
        /// </summary>
        internal sealed class CharRange {
            public char Low;

            public char High;

            public CharRange() {
                this.Low = '\0';
                this.High = '\0';
            }

            public bool Matches(char c) {
                if (this.High == '\0') {
                    return c == this.Low;
                } else {
                    return (c >= this.Low) && (c <= this.High);
                }
            }
        }

        /// <summary>
        /// Both lengths start at -1, which Apply treats as no limit.
        /// </summary>
        private int minLength;
        private int maxLength;

        /// <summary>
        /// Stays null until a range is added. A null included list means every character that is
        /// not excluded is allowed.
        /// </summary>
        private ItemList<MaskPattern.CharRange> included;
        private ItemList<MaskPattern.CharRange> excluded;

        public MaskPattern(string arg) {
            minLength = -1;
            maxLength = -1;
            for (int i = 0; i < arg.Length; i++) {
                char ch = arg[i];
                if ('[' == ch) {
                    i++;
                    ch = arg[i];
                    bool invert = false;
                    // A '^' right after '[' sends every entry of this class to the excluded list.
                    if (ch == '^') {
                        invert = true;
                        i++;
                    }
                    MaskPattern.CharRange range = null;
                    bool dash = false;
                    for (; i < arg.Length; i++) {
                        ch = arg[i];
                        if (ch == ']') {
                            break;
                        }
                        // In "a-z", the 'a' opens a range, the dash is remembered, and 'z' becomes
                        // its High. The range is then closed, so a later dash does not extend it.
                        if (ch == '-') {
                            dash = true;
                        } else if (dash) {
                            if (range != null) {
                                range.High = ch;
                                range = null;
                            }
                            dash = false;
                        } else {
                            range = this.NewRange(invert);
                            range.Low = ch;
                        }
                    }
                } else if ('{' == ch) {
                    // Only a '}' after the '{' counts; without one, the spec is skipped.
                    int end = arg.IndexOf('}', i + 1);
                    if (end > i) {
                        string[] args = StringUtil.ou(arg.Substring(i + 1, end-i-1), false, ',');
                        // One value, as in "{8}", sets both limits from StringUtil.P. Two values,
                        // as in "{2,8}", set them separately. A side for which StringUtil.QL is
                        // true keeps its earlier value.
                        if (args.Length == 1) {
                            if (!StringUtil.QL(args[0])) {
                                this.minLength = StringUtil.P(args[0], -1);
                                this.maxLength = this.minLength;
                            }
                        } else if (args.Length == 2) {
                            if (!StringUtil.QL(args[0])) {
                                this.minLength = StringUtil.P(args[0], -1);
                            }
                            if (!StringUtil.QL(args[1])) {
                                this.maxLength = StringUtil.P(args[1], -1);
                            }
                        }
                    }
                }
            }
        }

        public string Apply(string s) {
            // Example: with pattern "[a-z_]", "ab-c" becomes "ab_c". With "[a-z]", where '_' is
            // not allowed, the dash is dropped and the result is "abc".
            SqlTextBuilder gu = new SqlTextBuilder();
            char c1 = '\0';
            if (this.IsAllowed('_')) {
                c1 = '_';
            }
            var i = s.Length;
            for (int j = 0; j < i; j++) {
                var c = s[j];
                if (this.IsAllowed(c)) {
                    gu.Uj(c);
                } else if (c1 != '\0') {
                    gu.Uj(c1);
                }
                // Checked after each input character. The loop ends once gu.L() reaches maxLength,
                // and a negative maxLength turns the check off.
                if ((this.maxLength >= 0) && (gu.L() >= this.maxLength)) break;
            }
            return gu.ToString();
        }

        private bool IsAllowed(char c) {
            bool val;
            if (this.included == null) { 
                val = true;
            } else {
                val = false;
            }

            // Exclusions win: a character matching any excluded range is rejected even if an
            // included range also matches.
            if (this.excluded != null) {
                using (ItemEnumerator<MaskPattern.CharRange> it = this.excluded.GetIterator()) {
                    while (it.MoveNext()) {
                        if (it.Current.Matches(c)) return false;
                    }
                }
            }

            if (this.included != null) {
                using (ItemEnumerator<MaskPattern.CharRange> it = this.included.GetIterator()) {
                    while (it.MoveNext()) {
                        if (it.Current.Matches(c)) return true;
                    }
                }
            }
            // With no match, the result is true only when there is no included list.
            return val;
        }

        /// <summary>
        /// Creates the entry in the list chosen by invert and returns it, so the parser can fill in
        /// Low and High.
        /// </summary>
        private MaskPattern.CharRange NewRange(bool invert) {
            MaskPattern.CharRange m = new MaskPattern.CharRange();
            if (invert) {
                if (this.excluded == null) this.excluded = new ItemList<MaskPattern.CharRange>();
                this.excluded.Add(m);
            } else {
                if (this.included == null) this.included = new ItemList<MaskPattern.CharRange>();
                this.included.Add(m);
            }
            return m;
        }
    }
}

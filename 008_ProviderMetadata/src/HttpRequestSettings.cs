using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// The settings of an HTTP request as BuildHttpRequest gathers them from the connection: each
    /// setter keeps its value under its own name; E/F the auth scheme, Jy/Er the timeout, BF/qL
    /// whether the test file holds bytes, BB configuration lines, E(name, value) headers,
    /// m(name, value) cookies, Ey the header names kept out of the log.
    /// </summary>
    internal class HttpRequestSettings
    {
        /// <summary>
        /// Each named setter below stores its value under a key equal to its own name, so a second
        /// call replaces the first. The keys must stay distinct, or one setter would silently
        /// overwrite another's value.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Configuration lines, headers and cookies keep the order they were added in, and they
        /// keep duplicates. Two E calls with the same name give two header entries, not one merged
        /// entry.
        /// </summary>
        private readonly List<string> config = new List<string>();
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> cookies = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Ey returns this field itself rather than a copy, so names a caller adds to it change
        /// which headers are kept out of the log.
        /// </summary>
        private readonly ExpressionList<string> hiddenHeaders = new ExpressionList<string>();
        /// <summary>
        /// Null until F is called, and E returns it as is.
        /// </summary>
        private string authScheme;
        /// <summary>
        /// Er reports this value when Jy is never called. Jy stores any value, zero and negatives
        /// included, with no range check.
        /// </summary>
        private int timeout = 60;
        /// <summary>
        /// False until BF sets it, so by default the test file is not treated as byte data.
        /// </summary>
        private bool testFileIsByteData;

        internal void BB(string line)
        {
            config.Add(line);
        }

        /// <summary>
        /// The name and value are stored as given, null included. Nothing here merges or validates
        /// them.
        /// </summary>
        internal void E(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        internal void m(string name, string value)
        {
            cookies.Add(new KeyValuePair<string, string>(name, value));
        }

        internal void F(string scheme)
        {
            authScheme = scheme;
        }

        internal string E()
        {
            return authScheme;
        }

        internal void Jy(int seconds)
        {
            timeout = seconds;
        }

        internal int Er()
        {
            return timeout;
        }

        internal void BF(bool byteData)
        {
            testFileIsByteData = byteData;
        }

        internal bool qL()
        {
            return testFileIsByteData;
        }

        internal ExpressionList<string> Ey()
        {
            return hiddenHeaders;
        }

        /// <summary>
        /// Any object, null included, is stored without a check on its type.
        /// </summary>
        internal void BH(object value)
        {
            values["BH"] = value;
        }

        internal void BI(object value)
        {
            values["BI"] = value;
        }

        internal void BJ(object value)
        {
            values["BJ"] = value;
        }

        internal void BL(object value)
        {
            values["BL"] = value;
        }

        internal void BM(object value)
        {
            values["BM"] = value;
        }

        internal void BN(object value)
        {
            values["BN"] = value;
        }

        internal void BQ(object value)
        {
            values["BQ"] = value;
        }

        internal void BR(object value)
        {
            values["BR"] = value;
        }

        internal void BV(object value)
        {
            values["BV"] = value;
        }

        internal void Bd(object value)
        {
            values["Bd"] = value;
        }

        internal void Be(object value)
        {
            values["Be"] = value;
        }

        internal void Bg(object value)
        {
            values["Bg"] = value;
        }

        internal void Bu(object value)
        {
            values["Bu"] = value;
        }

        internal void By(object value)
        {
            values["By"] = value;
        }

        internal void Bz(object value)
        {
            values["Bz"] = value;
        }

        internal void JA(object value)
        {
            values["JA"] = value;
        }

        internal void JB(object value)
        {
            values["JB"] = value;
        }

        internal void JI(object value)
        {
            values["JI"] = value;
        }

        internal void JJ(object value)
        {
            values["JJ"] = value;
        }

        internal void JL(object value)
        {
            values["JL"] = value;
        }

        internal void JV(object value)
        {
            values["JV"] = value;
        }

        internal void JW(object value)
        {
            values["JW"] = value;
        }

        internal void Jc(object value)
        {
            values["Jc"] = value;
        }

        internal void Jd(object value)
        {
            values["Jd"] = value;
        }

        internal void Je(object value)
        {
            values["Je"] = value;
        }

        internal void Jg(object value)
        {
            values["Jg"] = value;
        }

        internal void Jp(object value)
        {
            values["Jp"] = value;
        }

        internal void Jt(object value)
        {
            values["Jt"] = value;
        }

        internal void QA(object value)
        {
            values["QA"] = value;
        }

        internal void QB(object value)
        {
            values["QB"] = value;
        }

        internal void QF(object value)
        {
            values["QF"] = value;
        }

        internal void QI(object value)
        {
            values["QI"] = value;
        }

        internal void QJ(object value)
        {
            values["QJ"] = value;
        }

        internal void QL(object value)
        {
            values["QL"] = value;
        }

        internal void QM(object value)
        {
            values["QM"] = value;
        }

        internal void QN(object value)
        {
            values["QN"] = value;
        }

        internal void QQ(object value)
        {
            values["QQ"] = value;
        }

        internal void QR(object value)
        {
            values["QR"] = value;
        }

        internal void QV(object value)
        {
            values["QV"] = value;
        }

        internal void QW(object value)
        {
            values["QW"] = value;
        }

        internal void Qc(object value)
        {
            values["Qc"] = value;
        }

        internal void Qd(object value)
        {
            values["Qd"] = value;
        }

        internal void Qg(object value)
        {
            values["Qg"] = value;
        }

        internal void Qk(object value)
        {
            values["Qk"] = value;
        }

        internal void Qo(object value)
        {
            values["Qo"] = value;
        }

        internal void Qp(object value)
        {
            values["Qp"] = value;
        }

        internal void Qs(object value)
        {
            values["Qs"] = value;
        }

        internal void Qt(object value)
        {
            values["Qt"] = value;
        }

        internal void Qu(object value)
        {
            values["Qu"] = value;
        }

        internal void Qx(object value)
        {
            values["Qx"] = value;
        }

        internal void Qy(object value)
        {
            values["Qy"] = value;
        }

        internal void Qz(object value)
        {
            values["Qz"] = value;
        }

        internal void k(object value)
        {
            values["k"] = value;
        }
    }
}

/*
 * Message table for errors. dfk is the shared instance, and q swaps a message for its table entry
 * when the language equals BR.j. E builds an error from a code and message through BR.I with that
 * instance.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class RUj : gD {
    public static RUj dfk = new RUj();
    private gcY<string, string> messages = null;

    protected internal RUj() {
        this.messages = new gcY<string, string>();
        this.messages.T("Only column '{0}' can be specified.", "");
        this.messages.T("Operator '{0}' not supported.", "");
    }
    public string q(string language, string message) {
        string result = message;
        if (language.Equals(BR.j))
        {
            string translated = messages.n(message);
            // When Bc.EE holds for the looked-up entry, the original message is returned
            // unchanged.
            if (!Bc.EE(translated))
            {
                result = translated;
            }
        }
        string text = result;
        return text;
    }

    public static Uz E(string code, string message, params object[] args) {
        Uz error = BR.I(RUj.dfk, code, message, args);
        return error;
    }
}
}

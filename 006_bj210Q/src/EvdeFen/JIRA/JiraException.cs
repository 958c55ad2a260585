using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    static class JiraException {
        public static string Language = "en";

        public static EvdeFenException Create(MessageTranslator translator, string code, string message, object[] args) {
            string template = translator.TranslateMessage(Language, message);
            return new EvdeFenException(code, args == null || args.Length == 0 ? template : string.Format(template, args));
        }
    }
}

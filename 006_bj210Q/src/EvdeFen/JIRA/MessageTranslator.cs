using System;

namespace EvdeFen.JIRA {
    class MessageTranslator {
        public virtual string TranslateMessage(string table, string message) {
            return message;
        }
    }
}

/*
 * Translator for the validation errors raised in this namespace, such as the 401 and 500 errors
 * from connection setup. ForColumn creates the exception through JiraException.Create with the
 * shared Instance.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace EvdeFen.JIRA
{
    internal class ValidationExceptionType : MessageTranslator
    {
        private Dictionary<string, string> _messages = null;

        protected internal ValidationExceptionType() {
            _messages = new Dictionary<string, string>();
            _messages.Add("Could not find the Cloud Id for the {0} Atlassian site.", string.Empty);
        }

        public static EvdeFenException ForColumn(string table, string message, params object[] messageArgs)  {
            return JiraException.Create(Instance, table, message, messageArgs);
        }

        /// <summary>
        /// A template replaces the message only when it is non-empty and table equals
        /// JiraException.Language. The one template registered here is empty, so the original
        /// message is returned.
        /// </summary>
        public string TranslateMessage(string table, string message) {
            string resultMessage = message;

            if (table.Equals(JiraException.Language)) {
                string msgTemplate;
                _messages.TryGetValue(message, out msgTemplate);

                if (!string.IsNullOrEmpty(msgTemplate)) {
                    resultMessage = msgTemplate;
                }
            }

            return resultMessage;
        }

        public static ValidationExceptionType Instance = new ValidationExceptionType();
    }
}

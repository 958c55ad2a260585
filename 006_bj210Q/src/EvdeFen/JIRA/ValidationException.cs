/*
 * Message translator used when building Jira exceptions. ForColumn passes the shared Instance, the
 * code string, the message and its arguments to JiraException.Create.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
  internal class ValidationException : MessageTranslator {

    private Dictionary<string, string> _messages = null;

    public static EvdeFenException ForColumn(string table, string message, params object[] messageArgs) {
      return JiraException.Create(Instance, table, message, messageArgs);
    }

    public static ValidationException Instance = new ValidationException();

    protected internal ValidationException() {

      _messages = new Dictionary<string, string>();
      _messages.Add("Column '{0}' is required.", string.Empty);
      _messages.Add("Operator '{0}' not supported.", string.Empty);
    }

    /// <summary>
    /// Looks up a template only when table equals JiraException.Language. Each registered template
    /// is an empty string, which the emptiness check treats as no match, so the original message is
    /// returned.
    /// </summary>
    public string TranslateMessage(string table, string message) {
      string resultMessage = message;

      if (table.Equals(JiraException.Language)) {

        //translate the value if available
        string msgTemplate;
        _messages.TryGetValue(message, out msgTemplate);

        if (!string.IsNullOrEmpty(msgTemplate)) {
          resultMessage = msgTemplate;
        }
      }

      return resultMessage;
    }
  }
}

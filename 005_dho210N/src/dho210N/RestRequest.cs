using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace dho210N {
  /// <summary>
  /// Sends the request a RestCommand describes through its connection (which adds the API key or
  /// the OAuth token) and hands the reply's content type and body to the listeners. A reply with a
  /// status the command retries is sent once more.
  /// </summary>
  internal class RestRequest {
    private readonly RestCommand command;
    private readonly List<object> listeners = new List<object>();
    private string body;
    private int statusCode;

    public RestRequest(RestCommand command) {
      this.command = command;
    }

    public void AddRequestListener(object listener) {
      listeners.Add(listener);
    }

    public void SetBody(string body) {
      this.body = body;
    }

    public int GetStatusCode() {
      return statusCode;
    }

    /// <summary>Sends the request; an error reply throws with the service's message after its status is kept.</summary>
    public void Request(string method) {
      string reply;
      try {
        reply = Send(method);
      } catch (DbException) when (command.RetryStatusCodes.Contains(command.Connection.Status)) {
        reply = Send(method);
      }
      foreach (object listener in listeners) {
        IHttpListener http = listener as IHttpListener;
        if (http != null)
          http.StatusReceived(statusCode, "");
        IContentListener content = listener as IContentListener;
        if (content != null) {
          content.PushHeader("content-type", "application/json");
          byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
          content.PushStreamContent(1, bytes.Length, bytes.Length, bytes);
        }
      }
    }

    private string Send(string method) {
      try {
        return command.Connection.Send(method, command.Url, body == null ? null : Encoding.UTF8.GetBytes(body), command.ContentType);
      } finally {
        statusCode = command.Connection.Status;
      }
    }

    public void Free() {
    }
  }
}

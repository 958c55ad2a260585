using System;
using EvdeFen.Sql;

// The error a connector operation raises (named global::ConnectorException by
// ApiCommandBase.generated.cs): a message, or another error it wraps.
internal class ConnectorException : DataAccessException {
	public ConnectorException(string message) : base("", message) {
	}

	public ConnectorException(Exception inner) : base("", inner == null ? "" : inner.Message, inner) {
	}

	private ConnectorException(string code, string message) : base(code, message) {
	}

	/// <summary>
	/// An error with a code and a message whose {0}-style placeholders are filled from args.
	/// </summary>
	public static ConnectorException Create(string code, string message, params object[] args) {
		return new ConnectorException(code, DevOpsConnector.MessageFormatter.Format(message, args));
	}
}

/*
 * A private singleton turns an error code, a message and format arguments into an exception.
 * ResolveErrorMessage consults a table of message overrides.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
	internal class ConnectorErrorFactory : ConnectorBase4
	{

		private StringMap<string, string> customMessages;
		private ConnectorErrorFactory() : base()
		{
			customMessages = new StringMap<string, string>();
			customMessages.Wu("Column {0} is required","");
			customMessages.Wu("Operator {0} not supported","");
		}

		public static RSSBus.RSBException CreateConnectorError(string errorCode, string message, params Object[] args)
		{
			var ex = ErrorFormatter.r(instance, errorCode, message, args);
			return ex;
		}

		public string ResolveErrorMessage(string key, string message)
		{
			string result = message;
			if (key.Equals(ErrorFormatter.q))
			{
				string f = customMessages.X(message);// lookup customized error message by message key(not error code)
				// If the value found for the message is null or empty, the message is returned as
				// given rather than replaced.
				if (!StringUtil.IsNullOrEmpty(f))
				{
					result = f;
				}
			}
			return result;
		}

		private static ConnectorErrorFactory instance = new ConnectorErrorFactory();

	}

}

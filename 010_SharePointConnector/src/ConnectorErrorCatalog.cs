/*
 * Builds connector exceptions through a shared singleton and lets a message, not an error code, be
 * replaced by custom text. CreateError forwards with an empty argument array.
 */
using System;

namespace SharePointConnector
{

    /// <summary>
	/// Class containing exceptions used in this application
	/// </summary>
	///
	internal class ConnectorErrorCatalog : ConnectorBase4
	{

		private StringMap<string, string> customMessages = null;
		protected internal ConnectorErrorCatalog() : base()
		{
			customMessages = new StringMap<string, string>();
		}

		public static RSSBus.RSBException CreateError(string errorCode, string message)
		{
			var ex = CreateErrorWithArgs(errorCode, message, new object[0]);
			return ex;
		}

		public static RSSBus.RSBException CreateErrorWithArgs(string errorCode, string message, Object[] args)
		{
			var ex = ErrorFormatter.r(Instance, errorCode, message, args);
			return ex;
		}

		public string ResolveErrorMessage(string key, string message)
		{
			string result = message;
			// Only a key equal to ErrorFormatter.q is looked up. Other keys, and lookups that
			// yield null or empty text, return the message unchanged.
			if (key.Equals(ErrorFormatter.q))
			{
				string value = customMessages.X(message);// lookup customized error message by message key(not error code)
				if (!StringUtil.IsNullOrEmpty(value))
				{
					result = value;
				}
			}
			return result;
		}

		public static ConnectorErrorCatalog Instance = new ConnectorErrorCatalog();

	}

}

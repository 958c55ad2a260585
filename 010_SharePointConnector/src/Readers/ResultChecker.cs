namespace SharePointConnector
{
	/// <summary>
	/// Watches a response for the error the request's settings point at: the values at
	/// "errorcodepath" (with "successcodepath" the code that means success) and
	/// "errormessagepath". The reader offers it each value it reads (Offer); l gives the error
	/// found, or null.
	/// </summary>
	internal class ResultChecker
	{
		private readonly string codePath;
		private readonly string successCode;
		private readonly string messagePath;
		private string code;
		private string message;

		public ResultChecker(RSSBus.RSBItem arg0)
		{
			codePath = NameUtilities.e(arg0.GetAttr("errorcodepath"));
			successCode = arg0.GetAttr("successcodepath");
			messagePath = NameUtilities.e(arg0.GetAttr("errormessagepath"));
		}

		/// <summary>A value read at a document path ("/json/a/b").</summary>
		internal void Offer(string path, string value)
		{
			if (!StringUtil.IsNullOrEmpty(codePath) && path == codePath && code == null)
			{
				code = value;
			}
			if (!StringUtil.IsNullOrEmpty(messagePath) && path == messagePath && message == null)
			{
				message = value;
			}
		}

		public RSSBus.RSBException GetException()
		{
			return l();
		}

		/// <summary>
		/// With a code path: an error when the code read is not the success code (or, with no
		/// success code given, when a code was read). Else an error when a message was read.
		/// </summary>
		public RSSBus.RSBException l()
		{
			if (!StringUtil.IsNullOrEmpty(codePath) && code != null)
			{
				if (StringUtil.IsNullOrEmpty(successCode) || !StringUtil.EqualsIgnoreCase(code, successCode))
				{
					return new RSSBus.RSBException(code, StringUtil.IfEmpty(message, "The response holds the error code " + code + "."));
				}
				return null;
			}
			if (!StringUtil.IsNullOrEmpty(messagePath) && message != null)
			{
				return new RSSBus.RSBException("JSONGetOps", message);
			}
			return null;
		}
	}
}

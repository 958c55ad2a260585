namespace SharePointConnector
{
	/// <summary>
	/// RetryRule: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class RetryRule : RSSBus.RSBException
	{
		/// <summary>
		/// The one-argument form always uses "retry" as the exception code and takes only the
		/// message; the two-argument form passes both the code and the message through as given.
		/// </summary>
		public RetryRule(string arg0)
			: base("retry", arg0)
		{
		}

		public RetryRule(string arg0, string arg1)
			: base(arg0, arg1)
		{
		}

		public void h(string arg0)
		{
			throw new System.NotImplementedException("RetryRule.h");
		}

		public void O(int arg0)
		{
			throw new System.NotImplementedException("RetryRule.O");
		}

		public void P(int arg0)
		{
			throw new System.NotImplementedException("RetryRule.P");
		}

		public void q(string arg0)
		{
			throw new System.NotImplementedException("RetryRule.q");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("RetryRule.U");
		}
	}
}

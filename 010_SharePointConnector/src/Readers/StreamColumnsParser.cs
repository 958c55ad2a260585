namespace SharePointConnector
{
	/// <summary>
	/// StreamColumnsParser: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class StreamColumnsParser : NameUtilities
	{
		/// <summary>
		/// The context argument is not kept by this constructor.
		/// </summary>
		public StreamColumnsParser(RSSBus.RSBContext arg0)
		{
		}

		public void g(SharePointConnector.IJsonEventSink arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.g");
		}

		public void h(string arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.h");
		}

		public void M(string arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.M");
		}

		public void n(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.n");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.O");
		}

		public void P()
		{
			throw new System.NotImplementedException("StreamColumnsParser.P");
		}

		public void P(string arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.P");
		}

		public void q(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.q");
		}

		public void r(string arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.r");
		}

		public void S()
		{
			throw new System.NotImplementedException("StreamColumnsParser.S");
		}

		public void SP(int arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.SP");
		}

		public void SS(bool arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.SS");
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.t");
		}

		public static string w;

		public void z(int arg0)
		{
			throw new System.NotImplementedException("StreamColumnsParser.z");
		}
	}
}

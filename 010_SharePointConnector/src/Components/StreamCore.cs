namespace SharePointConnector
{
	/// <summary>
	/// The Lists service client under StreamProxy, on the SOAP client ISessionOps (site, sign-in,
	/// settings): X(list, property, value) sets a property of a list (Lists UpdateList with
	/// listProperties).
	/// </summary>
	internal class StreamCore : ISessionOps
	{
		public StreamCore(SharePointConnector.StreamProxy arg0, object arg1) : base(arg0, arg1)
		{
			service = "Lists";
		}

		public System.Collections.ArrayList g()
		{
			throw new System.NotImplementedException("StreamCore.g");
		}

		public void J(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.J");
		}

		public void l(string arg0, string arg1, int arg2)
		{
			throw new System.NotImplementedException("StreamCore.l");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.O");
		}

		public new void P()
		{
			throw new System.NotImplementedException("StreamCore.P");
		}

		public void s()
		{
			throw new System.NotImplementedException("StreamCore.s");
		}

		public new void U()
		{
			throw new System.NotImplementedException("StreamCore.U");
		}

		public void X(string arg0, string arg1, string arg2)
		{
			TextBuffer response = new TextBuffer();
			base.P();
			b("UpdateList", response);
			P("listName", arg0);
			F("listProperties", "<List " + arg1 + "=\"" + System.Security.SecurityElement.Escape(arg2 ?? "") + "\" />");
			P("listVersion", "");
			h(E.M());
			((ICryptoEngine)this).O();
		}
	}
}

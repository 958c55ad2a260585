namespace SharePointConnector
{
	/// <summary>
	/// HttpExecution: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class HttpExecution
	{
		public HttpExecution(SharePointConnector.HttpRequestConfig arg0)
		{
		}

		public HttpExecution(SharePointConnector.HttpRequestConfig arg0, bool arg1)
		{
		}

		public void a(object arg0)
		{
			throw new System.NotImplementedException("HttpExecution.a");
		}

		public void c()
		{
			throw new System.NotImplementedException("HttpExecution.c");
		}

		public void L()
		{
			throw new System.NotImplementedException("HttpExecution.L");
		}

		public SharePointConnector.HeaderMap P()
		{
			throw new System.NotImplementedException("HttpExecution.P");
		}

		public int r()
		{
			throw new System.NotImplementedException("HttpExecution.r");
		}

		public void t()
		{
			throw new System.NotImplementedException("HttpExecution.t");
		}

		public void t(object arg0)
		{
			throw new System.NotImplementedException("HttpExecution.t");
		}

		public void U()
		{
			throw new System.NotImplementedException("HttpExecution.U");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("HttpExecution.U");
		}

		public void V()
		{
			throw new System.NotImplementedException("HttpExecution.V");
		}

		public void v(string arg0)
		{
			throw new System.NotImplementedException("HttpExecution.v");
		}
	}
}

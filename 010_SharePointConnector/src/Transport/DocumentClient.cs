namespace SharePointConnector
{
	/// <summary>
	/// DocumentClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DocumentClient
	{
		public DocumentClient(object arg0)
		{
		}

		public void a()
		{
			throw new System.NotImplementedException("DocumentClient.a");
		}

		public void a(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.a");
		}

		public void c(object arg0)
		{
			throw new System.NotImplementedException("DocumentClient.c");
		}

		public string GetVersionComments(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.GetVersionComments");
		}

		public int GetVersionCount()
		{
			throw new System.NotImplementedException("DocumentClient.GetVersionCount");
		}

		public string GetVersionCreatedBy(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.GetVersionCreatedBy");
		}

		public string GetVersionDate(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.GetVersionDate");
		}

		public string GetVersionLabel(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.GetVersionLabel");
		}

		public object GetVersionSize(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.GetVersionSize");
		}

		public string GetVersionUrl(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.GetVersionUrl");
		}

		public void l(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.l");
		}

		public void ListVersions(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.ListVersions");
		}

		public void n(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.n");
		}

		public void n(string arg0, string arg1)
		{
			throw new System.NotImplementedException("DocumentClient.n");
		}

		public void oi(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.oi");
		}

		public void oj(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.oj");
		}

		public void oK(object arg0)
		{
			throw new System.NotImplementedException("DocumentClient.oK");
		}

		public void ol(object arg0)
		{
			throw new System.NotImplementedException("DocumentClient.ol");
		}

		public void om(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.om");
		}

		public void oo(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.oo");
		}

		public void ot(object arg0)
		{
			throw new System.NotImplementedException("DocumentClient.ot");
		}

		public void oU(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.oU");
		}

		public string oW(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.oW");
		}

		public void ox(object arg0)
		{
			throw new System.NotImplementedException("DocumentClient.ox");
		}

		public void SetLibrary(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.SetLibrary");
		}

		public int U()
		{
			throw new System.NotImplementedException("DocumentClient.U");
		}

		public void xE(int arg0, string arg1, string arg2, string arg3)
		{
			throw new System.NotImplementedException("DocumentClient.xE");
		}

		public void YA(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.YA");
		}

		public void YC(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.YC");
		}

		public void Yf(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.Yf");
		}

		public void Yi()
		{
			throw new System.NotImplementedException("DocumentClient.Yi");
		}

		public void Yi(bool arg0)
		{
			throw new System.NotImplementedException("DocumentClient.Yi");
		}

		public void Yj(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.Yj");
		}

		public void Ym(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.Ym");
		}

		public void YN(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.YN");
		}

		public string Yp(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.Yp");
		}

		public void YQ(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.YQ");
		}

		public void YW(string arg0)
		{
			throw new System.NotImplementedException("DocumentClient.YW");
		}

		public void z(int arg0)
		{
			throw new System.NotImplementedException("DocumentClient.z");
		}
	}
}

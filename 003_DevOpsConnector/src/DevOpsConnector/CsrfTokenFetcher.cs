/*
 * Obtains a CSRF token and cookie for later requests. It builds an HttpRequest for the url input,
 * or the connection's url, with the token header (X-CSRF-Token by default) set to Fetch, after
 * clearing any X-CSRF-Token entry on dcn, and runs it through HttpBody. The token comes from the
 * first header in exchange.B() whose name starts with the header name. The cookie string joins
 * every entry of exchange.r(). When either is found, both are output and saved as _sapcsrftoken
 * and _sapcookie, which BatchUpdateHandler adds to its batch requests.
 */
using System;

using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal class CsrfTokenFetcher : RequestHandlerBase, IOperation
	{
		public string GetLabel()
		{
			return "";
		}

		public void Execute(IRequestContext exec)
		{
			string token = "";
			string tokenValue = "";
			string cookieValue = "";
			string URL = exec.DD("url");
			// The tokenheader input replaces the default header name; the later match against
			// returned headers ignores case.
			string headerName = StringUtil.QL(exec.DD("tokenheader")) ? "X-CSRF-Token" : exec.DD("tokenheader");
			((MutableRow)(object)exec.DU()).UY(true);
			DevOpsConnection dataConnection = (DevOpsConnection)exec.Di("connection");
			L(exec);
			EvdeFen.Sql.SqlParser pa = (EvdeFen.Sql.SqlParser)exec.Di("query");

			if (StringUtil.QL(URL))
			{
				URL = dataConnection.GetConnectionProperty("url");
			}

			for (int x = 0; x < dcn.Ut("header:name"); x++)
			{
				if (dcn.KD("header:name", x).Equals("X-CSRF-Token"))
				{
					// Only the first X-CSRF-Token entry is cleared, by nulling its name and value
					// at the same index; this match is case-sensitive.
					dcn.pD("header:name", null, x);
					dcn.pD("header:value", null, x);
					break;
				}
			}

			HttpRequest httpRequest = new HttpRequest(dcn);
			httpRequest.Gh(URL);
			httpRequest.G(headerName, "Fetch");
			httpRequest.f().E("JSESSIONID");
			HttpBody exchange = new HttpBody(httpRequest);
			exchange.h();

			//parse headers

			ObjectDictionary requestHeaders = exchange.B();
			ObjectDictionary outputHeaders = exchange.r();

			Enumerator2 reqHeaders = requestHeaders.X();
			while (reqHeaders.Ur())
			{
				string headerItem = (string)reqHeaders.UY();
				// This is a prefix match, so a header named X-CSRF-Token-Value would also be
				// taken; the loop stops at the first hit.
				if (headerItem.ToLower().StartsWith(headerName.ToLower()))
				{
					token = headerName + ": " + requestHeaders.T(headerItem).ToString();
					tokenValue = requestHeaders.T(headerItem).ToString();
					break;
				}
			}

			//Check the output cookie
			Enumerator2 outHeaders = outputHeaders.X();
			while (outHeaders.Ur())
			{
				string headerItem = (string)outHeaders.UY();
				string header = outputHeaders.T(headerItem).ToString();
				// Only the part before the first semicolon is kept, so abc; Path=/ joins as
				// NAME=abc, and entries are separated by "; ".
				int cookieIndex = header.IndexOf(";");
				if (cookieIndex > -1)
				{
					header = StringHelper.u(header, 0, cookieIndex);
				}

				if (!StringUtil.QL(cookieValue))
				{
					cookieValue = cookieValue + "; ";
				}
				cookieValue = cookieValue + headerItem + "=" + header;

			}
			ColumnLister.S(cookieValue, dcn);

			// A token or a cookie alone counts as success; with only a cookie found, _sapcsrftoken
			// is saved as an empty string.
			if (!StringUtil.QL(token) || !StringUtil.QL(cookieValue))
			{
				exec.gl("success", "True");
				exec.gl("", token);
				exec.gl("", cookieValue);
				dataConnection.SetConnectionProperty("_sapcsrftoken", tokenValue);
				dataConnection.SetConnectionProperty("_sapcookie", cookieValue);
			}
			else
			{
				exec.gl("success", "False");
			}
			exec.Dj();
		}
	}
}

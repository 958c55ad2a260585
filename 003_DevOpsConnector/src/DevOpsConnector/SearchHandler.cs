using System;
using System.Text;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Reads one page of an OData feed. The input row says where: its url with the query options
	/// (select, filter, orderby, top, skip, count, apply, expand) added, or, for an "id" or
	/// "direct" url (a next link), the url as it is; header:name/header:value pairs go as request
	/// headers, and the row's credentials sign it. Each entity of the reply's value becomes a row
	/// of its properties; the reply's @odata.count goes on the rows as odata:count and its
	/// @odata.nextLink as meta:nextpage.
	/// </summary>
	internal class SearchHandler : IOperation {
		public void Execute(IRequestContext context) {
			DataRow2 input = context.DU();
			string url = input.Dz("url");
			string type = input.Dz("urltype");
			if (!StringUtil.yr(type, "id") && !StringUtil.yr(type, "direct")) {
				StringBuilder options = new StringBuilder();
				Append(options, "$select", input.Dz("select"));
				Append(options, "$filter", input.Dz("filter"));
				Append(options, "$apply", input.Dz("apply"));
				Append(options, "$orderby", input.Dz("orderby"));
				Append(options, "$expand", input.Dz("expand"));
				Append(options, "$top", input.Dz("top"));
				Append(options, "$skip", input.Dz("skip"));
				if (!StringUtil.QL(input.Dz("count"))) Append(options, "$count", "true");
				if (options.Length > 0) url += (url.IndexOf('?') < 0 ? "?" : "&") + options;
			}
			HttpRequest request = new HttpRequest(input);
			request.Gh(url);
			request.G("Accept", "application/json");
			for (int i = 0; i < input.Ut("header:name"); i++) {
				request.G(input.KD("header:name", i), input.KD("header:value", i));
			}
			byte[] content = new HttpExecutor().n(new HttpBody(request), "GET");
			object document = JsonReplyReader.Parse(Encoding.UTF8.GetString(content));
			string count = JsonReplyReader.Text(JsonReplyReader.Value(document, "@odata.count"));
			string next = JsonReplyReader.Text(JsonReplyReader.Value(document, "@odata.nextLink"));
			JsonReplyReader reader = new RequestJsonReader(context);
			foreach (object entity in JsonReplyReader.Elements(document, "/json/value")) {
				DataRow2 row = context.CreateRow();
				reader.Flatten(entity, null, row);
				if (count != null) row.KU("odata:count", count);
				if (!StringUtil.QL(next)) row.KU("meta:nextpage", next);
				((EvdeFen.Script.ScriptContext)context).PushItem((EvdeFen.Script.ScriptItem)row);
			}
		}

		private static void Append(StringBuilder options, string name, string value) {
			if (StringUtil.QL(value)) return;
			options.Append(options.Length > 0 ? "&" : "").Append(name).Append('=').Append(Uri.EscapeDataString(value));
		}
	}
}

using EvdeFen;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The operation that sends a command's request and turns the JSON reply into rows. It reads
	/// what to send from the request's "OpSettings" (else from the input row: url, requestType,
	/// postdata, repeatElementXPath), signs it with the input row's credentials, hands each reply
	/// header to HandleHeader and the status to HandleStatus, and a failure to HandleError. Each
	/// element at the result path (and under the sub path, when one is set) becomes a row: with
	/// "usetransformsink" the row holds the columns of the table "transform:tableName" (each read
	/// at its other:internalname path, mirrored columns from the input, aggregates from the whole
	/// reply), else every value of the element under its flattened name. When the elements hold
	/// none under the sub path they are references, read by a second request (ReadByIds); a reply
	/// with no elements at the result path already holds the items under the sub path.
	/// </summary>
	internal class ITypeRegistry : IOperation {
		protected internal IRequestContext j;
		protected internal HttpBody SessionInfo;
		protected internal DataAccessException cyz;

		public virtual JsonReplyReader CreateReader() {
			return new RequestJsonReader(j);
		}

		public virtual void HandleHeader(string name, string value) {
		}

		public virtual void HandleError(Exception e) {
			if (e is DataAccessException) {
				throw e;
			}
			throw new DataAccessException("", e.Message, e);
		}

		public virtual void HandleStatus(int code, String message) {
		}

		/// <summary>
		/// The value and table types the reader knows are those of JSON; nothing is added.
		/// </summary>
		public void Register(Type type, TypeRegistryOptions.RegistrationMode mode) {
		}

		public void Execute(IRequestContext context) {
			j = context;
			cyz = null;
			DataRow2 input = context.GetParameters();
			IOperationSettings op = context.GetObject("OpSettings") as IOperationSettings;
			string url = op != null && !StringUtil.QL(op.GetUrl()) ? op.GetUrl() : input.Dz("url");
			string method = op != null && !StringUtil.QL(op.GetOperation()) ? op.GetOperation() : StringUtil.yG(input.Dz("requestType"), "GET");
			string body = op != null && op.GetBody() != null ? op.GetBody() : input.Dz("postdata");
			string resultPath = op != null && !StringUtil.QL(op.GetResultPath()) ? op.GetResultPath() : StringUtil.yG(input.Dz("repeatElementXPath"), "/json");

			HttpRequest request = new HttpRequest(input);
			request.Gh(url);
			request.YJ(StringUtil.yG(input.Dz("contenttype"), "application/json"));
			HttpBody exchange = new HttpBody(request);
			SessionInfo = exchange;
			if (!StringUtil.QL(body) && !string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase)) {
				exchange.c(body);
			}
			byte[] content;
			try {
				content = new HttpExecutor().n(exchange, method.ToUpperInvariant());
			} catch (DataAccessException e) {
				HandleStatus(exchange.StatusCode, e.P());
				HandleError(e);
				return;
			}
			foreach (string name in exchange.B().Keys) {
				HandleHeader(name, (string)exchange.B().Get(name));
			}
			HandleStatus(exchange.StatusCode, "");
			if (cyz != null && exchange.StatusCode >= 400) {
				HandleError(cyz);
				return;
			}

			object document = JsonReplyReader.Parse(Encoding.UTF8.GetString(content));
			if (document == null) {
				return;
			}
			JsonReplyReader reader = CreateReader();
			bool transform = StringUtil.yc(input.Dz("usetransformsink"), false);
			ColumnGroup columns = null;
			if (transform) {
				DevOpsConnection connection = context.GetObject("connection") as DevOpsConnection;
				string tableName = input.Dz("transform:tableName");
				columns = connection == null || StringUtil.QL(tableName) ? null : ColumnLister.GetColumns(connection, tableName);
			}
			string subPath = op == null ? null : op.GetSubPath();
			List<object> elements = JsonReplyReader.Elements(document, resultPath);
			if (!StringUtil.QL(subPath) && elements.Count == 0) {
				// The reply already holds the items (the batch read the WHERE's ids name): each
				// item under the sub path is a row.
				foreach (object item in JsonReplyReader.Elements(document, subPath)) {
					Push(context, reader, item, item, document, columns, input, op);
				}
				return;
			}
			if (!StringUtil.QL(subPath) && elements.Count > 0 && elements.TrueForAll(e => JsonReplyReader.Elements(e, subPath).Count == 0)) {
				// The elements are references (a work-item query gives ids): the rows are read
				// by a second request, the table's batch read of those ids, under the sub path.
				ReadByIds(context, reader, url, elements, subPath, columns, input, op);
				return;
			}
			foreach (object element in elements) {
				if (StringUtil.QL(subPath)) {
					Push(context, reader, element, element, document, columns, input, op);
					continue;
				}
				foreach (object child in JsonReplyReader.Elements(element, subPath)) {
					Push(context, reader, element, child, document, columns, input, op);
				}
			}
		}

		private void Push(IRequestContext context, JsonReplyReader reader, object parent, object element, object document, ColumnGroup columns, DataRow2 input, IOperationSettings op) {
			DataRow2 row = context.CreateRow();
			if (!ReferenceEquals(parent, element)) {
				reader.Flatten(parent, null, row);
			}
			reader.Flatten(element, null, row);
			if (columns != null) {
				for (int i = 0; i < columns.Size(); i++) {
					ColumnInfo column = columns.h(i);
					string name = column.GetColumnName();
					string value;
					string aggregate = op == null ? null : op.GetAggregatePaths().Get(name);
					string delimited = op == null ? null : op.GetDelimitedPaths().Get(name);
					if (!StringUtil.QL(aggregate)) {
						value = JsonReplyReader.Text(JsonReplyReader.Value(document, aggregate.StartsWith("/json") ? aggregate.Substring(5) : aggregate));
					} else if (StringUtil.yc(column.GetExtraInfo("other:mirror"), false) && !StringUtil.QL(input.Dz(name.ToLower()))) {
						value = input.Dz(name.ToLower());
					} else {
						string path = StringUtil.yG(column.GetExtraInfo("other:internalname"), name);
						object node = JsonReplyReader.Value(element, path);
						if (node == null && !ReferenceEquals(parent, element)) {
							node = JsonReplyReader.Value(parent, path);
						}
						value = !StringUtil.QL(delimited) && node is object[] ? Join((object[])node, delimited) : JsonReplyReader.Text(node);
					}
					if (value != null) {
						row.KU(name, value);
					}
				}
			}
			ScriptContext script = context as ScriptContext;
			if (script != null) {
				script.PushItem((ScriptItem)row);
			}
		}

		/// <summary>
		/// Reads the referenced items: the table's first request path (other:get, such as
		/// "_apis/wit/workitems?ids={ids}") below the organization of the first request, 200 ids a
		/// request, each item under the sub path (/json/value) one row.
		/// </summary>
		private void ReadByIds(IRequestContext context, JsonReplyReader reader, string url, List<object> elements, string subPath, ColumnGroup columns, DataRow2 input, IOperationSettings op) {
			DevOpsConnection connection = context.GetObject("connection") as DevOpsConnection;
			TableInfo table = connection == null ? null : ColumnLister.GetTableInfo(context, input.Dz("transform:tableName"), true);
			string path = table == null ? null : StringUtil.ye(table.GetExtraInfo("other:get"), ";")[0];
			string organization = "/" + input.Dz("Organization") + "/";
			int at = url.IndexOf(organization, StringComparison.OrdinalIgnoreCase);
			if (StringUtil.QL(path) || path.IndexOf("{ids}", StringComparison.OrdinalIgnoreCase) < 0 || at < 0) {
				throw new DataAccessException("400", "The table has no request path for the items the reply names.");
			}
			int query = url.IndexOf('?');
			string version = query < 0 ? null : System.Web.HttpUtility.ParseQueryString(url.Substring(query)).Get("api-version");
			// The reference's id sits where the Id column reads it (target/id in a backlog's list).
			string idPath = "id";
			for (int i = 0; columns != null && i < columns.Size(); i++) {
				if (StringUtil.yr(columns.h(i).GetColumnName(), "Id")) idPath = StringUtil.yG(columns.h(i).GetExtraInfo("other:internalname"), "id");
			}
			Dictionary<string, object> references = new Dictionary<string, object>();
			for (int start = 0; start < elements.Count; start += 200) {
				List<string> ids = new List<string>();
				for (int i = start; i < elements.Count && i < start + 200; i++) {
					string id = JsonReplyReader.Text(JsonReplyReader.Value(elements[i], idPath));
					ids.Add(id);
					references[id ?? ""] = elements[i];
				}
				string itemsUrl = url.Substring(0, at + organization.Length) + path.Replace("{ids}", Uri.EscapeDataString(string.Join(",", ids.ToArray())));
				if (!StringUtil.QL(version)) {
					itemsUrl += (itemsUrl.IndexOf('?') < 0 ? "?" : "&") + "api-version=" + version;
				}
				HttpRequest request = new HttpRequest(input);
				request.Gh(itemsUrl);
				request.YJ(StringUtil.yG(input.Dz("contenttype"), "application/json"));
				HttpBody exchange = new HttpBody(request);
				SessionInfo = exchange;
				byte[] content;
				try {
					content = new HttpExecutor().n(exchange, "GET");
				} catch (DataAccessException e) {
					HandleStatus(exchange.StatusCode, e.P());
					HandleError(e);
					return;
				}
				object document = JsonReplyReader.Parse(Encoding.UTF8.GetString(content));
				foreach (object item in JsonReplyReader.Elements(document, subPath)) {
					// The item's own values first, then those of its reference.
					object reference;
					references.TryGetValue(JsonReplyReader.Text(JsonReplyReader.Value(item, "id")) ?? "", out reference);
					Push(context, reader, reference ?? item, item, document, columns, input, op);
				}
			}
		}

		private static string Join(object[] items, string path) {
			List<string> values = new List<string>();
			foreach (object item in items) {
				string text = JsonReplyReader.Text(JsonReplyReader.Value(item, path));
				if (text != null) {
					values.Add(text);
				}
			}
			return string.Join(",", values.ToArray());
		}
	}
}

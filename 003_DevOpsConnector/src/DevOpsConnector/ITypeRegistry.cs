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
	/// reply), else every value of the element under its flattened name.
	/// </summary>
	internal class ITypeRegistry : IOperation {
		protected internal IRequestContext j;
		protected internal HttpBody SessionInfo;
		protected internal DataAccessException cyz;

		public virtual GZr CreateReader() {
			return new GZA(j);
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

			object document = GZr.Parse(Encoding.UTF8.GetString(content));
			if (document == null) {
				return;
			}
			GZr reader = CreateReader();
			bool transform = StringUtil.yc(input.Dz("usetransformsink"), false);
			ColumnGroup columns = null;
			if (transform) {
				DevOpsConnection connection = context.GetObject("connection") as DevOpsConnection;
				string tableName = input.Dz("transform:tableName");
				columns = connection == null || StringUtil.QL(tableName) ? null : ColumnLister.GetColumns(connection, tableName);
			}
			string subPath = op == null ? null : op.GetSubPath();
			foreach (object element in GZr.Elements(document, resultPath)) {
				if (StringUtil.QL(subPath)) {
					Push(context, reader, element, element, document, columns, input, op);
					continue;
				}
				foreach (object child in GZr.Elements(element, subPath)) {
					Push(context, reader, element, child, document, columns, input, op);
				}
			}
		}

		private void Push(IRequestContext context, GZr reader, object parent, object element, object document, ColumnGroup columns, DataRow2 input, IOperationSettings op) {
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
						value = GZr.Text(GZr.Value(document, aggregate.StartsWith("/json") ? aggregate.Substring(5) : aggregate));
					} else if (StringUtil.yc(column.GetExtraInfo("other:mirror"), false) && !StringUtil.QL(input.Dz(name.ToLower()))) {
						value = input.Dz(name.ToLower());
					} else {
						string path = StringUtil.yG(column.GetExtraInfo("other:internalname"), name);
						object node = GZr.Value(element, path);
						if (node == null && !ReferenceEquals(parent, element)) {
							node = GZr.Value(parent, path);
						}
						value = !StringUtil.QL(delimited) && node is object[] ? Join((object[])node, delimited) : GZr.Text(node);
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

		private static string Join(object[] items, string path) {
			List<string> values = new List<string>();
			foreach (object item in items) {
				string text = GZr.Text(GZr.Value(item, path));
				if (text != null) {
					values.Add(text);
				}
			}
			return string.Join(",", values.ToArray());
		}
	}
}

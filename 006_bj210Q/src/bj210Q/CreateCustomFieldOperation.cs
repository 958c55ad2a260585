/*
 * Creates a Jira custom field with a single POST to the field endpoint. RunStep builds the URL and
 * the JSON body. It then hands the reply to a PathReplyReader rooted at /json, with this object
 * registered on it through SQ. The i method reduces the output to id, key and name and pushes one
 * row; d does nothing.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class CreateCustomFieldOperation : IOperationStep, kM, kH
	{
		public string GetResultName ()
		{
			string result = null;
			return result;
		}

		public void RunStep (OperationContext op)
		{
			string url=op.GetSetting ("BaseApiUrl");
			bool check=!Vo.ToBool(op.GetSetting ("IsCloudInstance"), false);
			if (!check) {
				// Cloud instances use version 3 of the API, so a base of …/rest/api/2/ becomes
				// …/rest/api/3/field/. Other instances just get field/ appended.
				url = Vo.Replace (url, "api/2", "api/3") + "field/";
			} else {
				url += "field/";
			}
			JiraRequestStep request=new JiraRequestStep (op, (ReplyReader)this.CreateResponseHandler (op));
			request.l (this.BuildFieldBody (op), url);
			request.n ("post");
		}

		public virtual void i (OperationContext op)
		{
			string id=op.GetOutput ().GetValue ("id");
			string key=op.GetOutput ().GetValue ("key");
			string name=op.GetOutput ().GetValue ("name");
			// Names and values are both cleared so that only the three columns set below remain in
			// the pushed row.
			op.GetOutput ().GetNames ().Clear ();
			op.GetOutput ().GetValues ().Clear ();
			op.GetOutput ().SetValue ("id", id);
			op.GetOutput ().SetValue ("key", key);
			op.GetOutput ().SetValue ("name", name);
			op.PushRow ();
		}

		public virtual void d (FMq<ValueRow> rows)
		{
		}

		private string BuildFieldBody (OperationContext op)
		{
			ValueRow input=op.GetInput ();
			string name=input.GetValue ("Name");
			string type=input.GetValue ("Type");
			string searcherKey=input.GetValue ("SearcherKey");
			JsonPathDocument json=new JsonPathDocument ();
			json.v ("/json/name", name, JsonTypeCodes<kW>.String);
			json.v ("/json/type", type, JsonTypeCodes<kW>.String);
			// Description is written only when it is non-empty, while name, type and searcherKey
			// are always written, even when the input leaves them empty.
			bool check=Vo.IsNullOrEmpty(input.GetValue ("Description"));
			string result;
			if (!check) {
				json.v ("/json/description", input.GetValue ("Description"), JsonTypeCodes<kW>.String);
			}
			json.v ("/json/searcherKey", searcherKey, JsonTypeCodes<kW>.String);
			result = json.ToString ();
			return result;
		}

		private PathReplyReader CreateResponseHandler (OperationContext op)
		{
			PathReplyReader handler=new PathReplyReader (op, false);
			handler.N.Add ("/json");
			handler.SQ (this);
			// The handler is finished with BJ only after /json and this object are registered on
			// it.
			handler.BJ ();
			PathReplyReader result=handler;
			return result;
		}
	}
}

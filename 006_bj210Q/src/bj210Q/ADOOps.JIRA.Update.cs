/*
 * Prepares an update request. It builds the query path, sends post for Sprints and put for any
 * other table, and builds the request body from the builder's ckl values. OnRow collects the rows
 * it receives.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class UpdateOperation : UpdateOperationBase
	{
		public override void Bk ()
		{
			this.Builder.Build ();
			this.Url = this.BaseUrl + this.Builder.GetPath ();
			this.Method = (Vo.ao (this.TableName, "Sprints") ? "post" : "put");
			this.Settings.SetValue ("postdata", this.I (((JqlQueryBuilder)(object)this.Builder).ckl, this.TableName, true, false, this.Context));
			this.F = true;
		}

		public override void OnRow (ValueRow row)
		{
			this.Rows.Add (row);
		}
	}
}

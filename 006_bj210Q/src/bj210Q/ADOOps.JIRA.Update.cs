using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class UpdateOperation : UpdateOperationBase
	{
		public override void Bk ()
		{
			((RestOperation)(object)this).s.t ();
			this.cgl = this.N + ((RestOperation)(object)this).s.n ();
			// Sprints are updated with POST; every other table uses PUT.
			this.cgm = (StringUtil.EqualsIgnoreCase (this.E, "Sprints") ? "post" : "put");
			this.cgk.SetValue ("postdata", this.I (((JqlQueryBuilder)(object)((RestOperation)(object)this).s).ckl, this.E, true, false, this.cgi));
			this.F = true;
		}

		public override void BJ (ValueRow row)
		{
			((RestOperation)(object)this).F.Add (row);
		}
	}
}

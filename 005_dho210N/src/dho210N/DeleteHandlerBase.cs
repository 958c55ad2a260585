/*
 * Runs a DELETE call: ez calls vn, which calls TakeCall and sets Q to "delete" and c to "/", and
 * then calls vK. When the statement has a subselect, vK opens a reader on that table through N and
 * passes it to vR; otherwise the subclass builds the request in vT. If D is set, the request goes
 * out through base.N, and the affected count is reported afterwards.
 */
using System;


using EvdeFen.Sql;

namespace dho210N {
	internal abstract class DeleteHandlerBase : HubSpotCallHandler, FHm, Om, IO {

		protected internal ObjectList<HubSpotScriptItem> H = new ObjectList<HubSpotScriptItem>();
		protected internal ColumnInfo[] l = null;		
		/// <summary>
		/// When true, and neither the subselect path nor F produced rows, vK reports one affected
		/// row.
		/// </summary>
		protected internal bool isUpdateAll = false;

		protected internal bF N;
	
		protected internal string cjc;
		
		public abstract void vT();

		public virtual void ez(HubSpotOperationContext context) {
			vn(context);
			vK();
		}

		public virtual void vn(HubSpotOperationContext context) {
			TakeCall(context);
			Q = "delete";
			c = "/";
		}
		
		public virtual void vK() {

			gz fileReader;

			// When the DELETE has a subselect, its rows are read through N, and the rows affected
			// are later reported with gg.O instead of CallResults.
			if (((CallHandlerBase)this).V.GetDelete().GetSelect() != null) {
				cjc = ((CallHandlerBase)this).V.GetDelete().GetSelect().GetTableName();
				N = B.ev();
				try {
					fileReader = ax.LZ(cjc) ? null : N.J((EvdeFen.Sql.SqlTable) new SqlTable(cjc));
				} catch (System.Exception th) {
					throw new Us(FCR.I(th));
				}
				vR(fileReader);
			} else {
				vT();
			}

			if (D != null) {
				W.Yj(((CallHandlerBase)this).r);
				W.Y(c);
				W.q(Q);
				base.N(D, this.O, this, W);
			}

			if (N != null) {
				gg.O(l, N, H);
			} else if (((CallHandlerBase)this).F.Size() > 0) {
				CallResults.M(ciw, ((CallHandlerBase)this).F.Size());
				CallResults.t(ciw, ((CallHandlerBase)this).F);
			} else if (isUpdateAll) {
				CallResults.M(ciw, 1);
			}

		}


		public virtual void vR(gz fileReader) {
			throw new VC("Generic Delete", "You must override this method.");
		}
		
		
		public virtual void vG(HubSpotScriptItem vals) {
			throw new VC("Generic Delete", "You must override this method.");
		}
 
		/// <summary>
		/// A non-null N marks the subselect path, so rows go to vG; otherwise vz pushes them onto
		/// ciw.
		/// </summary>
		public virtual void fv(HubSpotScriptItem values) {
			if (N != null) {
				vG(values);
			} else {
				vz(values);
			}
		}
		
		public virtual void vz(HubSpotScriptItem values) {
			ciw.PushItem();
		}

		public String fl() {
			return null;
		}
	}
}

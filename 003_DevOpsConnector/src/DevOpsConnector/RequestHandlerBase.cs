using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The base of the operations that talk to the service: L binds the request (dcm), its
	/// connection (dcr) and its settings row (dcn); dco holds the feed URL the operation reads;
	/// the flags say what the current pass does.
	/// </summary>
	internal class RequestHandlerBase {
		protected internal IRequestContext dcm;
		protected internal DataConnection dcr;
		protected internal DataRow2 dcn;
		protected internal string dco;
		protected internal bool dcy;
		protected internal bool ded;
		protected internal bool e;
		protected internal bool i;
		protected internal bool p;
		protected internal bool H;
		protected internal bool N;
		protected internal bool D;

		/// <summary>
		/// Binds the operation to the request it runs in: the context, the connection the request
		/// carries, and the input row as the settings.
		/// </summary>
		public virtual void L(IRequestContext context) {
			dcm = context;
			dcr = (DataConnection)context.Di("connection");
			dcn = context.DU();
		}
	}
}

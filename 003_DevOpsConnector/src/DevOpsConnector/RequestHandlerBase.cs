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
		internal dynamic M(params object[] args) { throw new NotImplementedException("RequestHandlerBase.M"); }
		internal static dynamic Z(params object[] args) { throw new NotImplementedException("RequestHandlerBase.Z"); }
		internal static dynamic d(params object[] args) { throw new NotImplementedException("RequestHandlerBase.d"); }
		internal static dynamic fA(params object[] args) { throw new NotImplementedException("RequestHandlerBase.fA"); }
		protected internal dynamic r { get; set; }
		// The OData protocol versions the handlers send (DataServiceVersion, MaxDataServiceVersion).
		protected internal string dcs;
		protected internal string dcx;
		internal static dynamic y(params object[] args) { throw new NotImplementedException("RequestHandlerBase.y"); }
		protected internal dynamic G(params object[] args) { throw new NotImplementedException("RequestHandlerBase.G"); }
		protected internal dynamic O(params object[] args) { throw new NotImplementedException("RequestHandlerBase.O"); }
		protected internal dynamic R(params object[] args) { throw new NotImplementedException("RequestHandlerBase.R"); }
		protected internal dynamic g(params object[] args) { throw new NotImplementedException("RequestHandlerBase.g"); }
		protected internal dynamic L(ColumnInfo[] columns, bool isNavigation, bool hasExpand) { throw new NotImplementedException("RequestHandlerBase.L"); }
		protected internal string h() { throw new NotImplementedException("RequestHandlerBase.h"); }
		protected internal dynamic k(params object[] args) { throw new NotImplementedException("RequestHandlerBase.k"); }
		protected internal dynamic m(params object[] args) { throw new NotImplementedException("RequestHandlerBase.m"); }
		protected internal dynamic J(params object[] args) { throw new NotImplementedException("RequestHandlerBase.J"); }
		protected internal dynamic P(params object[] args) { throw new NotImplementedException("RequestHandlerBase.P"); }
		protected internal static dynamic q(params object[] args) { throw new NotImplementedException("RequestHandlerBase.q"); }
		protected internal dynamic s(params object[] args) { throw new NotImplementedException("RequestHandlerBase.s"); }
		protected internal dynamic n(params object[] args) { throw new NotImplementedException("RequestHandlerBase.n"); }
		protected internal dynamic B(params object[] args) { throw new NotImplementedException("RequestHandlerBase.B"); }
		protected internal string E(int dataType) { throw new NotImplementedException("RequestHandlerBase.E"); }
		protected internal dynamic v(params object[] args) { throw new NotImplementedException("RequestHandlerBase.v"); }
		protected internal static dynamic w(params object[] args) { throw new NotImplementedException("RequestHandlerBase.w"); }
		protected internal dynamic Y(params object[] args) { throw new NotImplementedException("RequestHandlerBase.Y"); }
	}
}

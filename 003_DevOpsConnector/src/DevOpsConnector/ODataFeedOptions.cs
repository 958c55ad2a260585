using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ODataFeedOptions {
		internal dynamic q(object a0) { throw new NotImplementedException("ODataFeedOptions.q"); }
		internal dynamic F(params object[] args) { throw new NotImplementedException("ODataFeedOptions.F"); }
		internal dynamic H { get; set; }
		internal dynamic J(params object[] args) { throw new NotImplementedException("ODataFeedOptions.J"); }
		internal dynamic M(params object[] args) { throw new NotImplementedException("ODataFeedOptions.M"); }
		internal dynamic O(params object[] args) { throw new NotImplementedException("ODataFeedOptions.O"); }
		internal dynamic T(params object[] args) { throw new NotImplementedException("ODataFeedOptions.T"); }
		internal dynamic TA(params object[] args) { throw new NotImplementedException("ODataFeedOptions.TA"); }
		internal dynamic TD(params object[] args) { throw new NotImplementedException("ODataFeedOptions.TD"); }
		internal dynamic TO(params object[] args) { throw new NotImplementedException("ODataFeedOptions.TO"); }
		internal dynamic TT(params object[] args) { throw new NotImplementedException("ODataFeedOptions.TT"); }
		internal dynamic Tk(params object[] args) { throw new NotImplementedException("ODataFeedOptions.Tk"); }
		internal dynamic Tn(params object[] args) { throw new NotImplementedException("ODataFeedOptions.Tn"); }
		internal dynamic Tr(params object[] args) { throw new NotImplementedException("ODataFeedOptions.Tr"); }
		internal dynamic b(params object[] args) { throw new NotImplementedException("ODataFeedOptions.b"); }
		internal dynamic h(params object[] args) { throw new NotImplementedException("ODataFeedOptions.h"); }
		internal dynamic pQ(params object[] args) { throw new NotImplementedException("ODataFeedOptions.pQ"); }
		internal dynamic v(params object[] args) { throw new NotImplementedException("ODataFeedOptions.v"); }
		internal dynamic w(params object[] args) { throw new NotImplementedException("ODataFeedOptions.w"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("ODataFeedOptions.y"); }
		internal dynamic E(bool a0) { throw new NotImplementedException("ODataFeedOptions.E"); }
		internal dynamic k(object a0) { throw new NotImplementedException("ODataFeedOptions.k"); }
		internal dynamic n(object a0) { throw new NotImplementedException("ODataFeedOptions.n"); }
		internal dynamic G(object a0) { throw new NotImplementedException("ODataFeedOptions.G"); }
		internal dynamic n() { throw new NotImplementedException("ODataFeedOptions.n"); }
		internal dynamic E() { throw new NotImplementedException("ODataFeedOptions.E"); }
	}
}

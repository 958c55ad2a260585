/*
 * Handles calls that send no body: ez calls TakeCall, then the X hook, then hands an empty map to
 * gg.g.
 */
using System;


using EvdeFen.Sql;

namespace dho210N {
	internal abstract class NoBodyHandlerBase : HubSpotCallHandler, IO {

		public virtual void ez(HubSpotOperationContext context) {
			TakeCall(context);
			X();
			gg.g(context, new wQJ<String,FPV>(), new Object());
		}

		public override void vc() {
		}

		public virtual void X() {
		}

		public String fl() {
			return "";
		}
	} 
}

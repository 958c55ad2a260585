using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;

namespace cos210O {
	/// <summary>The token store factory a caller sets on every connection (MicrosoftProjectConnection.SetTokenStoreFactory).</summary>
	internal class ID {
			internal ID(object p0) {
		}
}
}

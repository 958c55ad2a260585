using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;

namespace cos210O {
	/// <summary>Names of the GetSchema collections.</summary>
	internal static class Kh {
		/// <summary>The collection returned when none is named.</summary>
		public const string B = "MetaDataCollections";
		/// <summary>The parameters of a procedure.</summary>
		public const string H = "ProcedureParameters";
	}
}

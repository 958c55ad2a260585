using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>The functions registered with MicrosoftProjectConnection.RegisterFunction.</summary>
	internal static class ex {
		private static readonly List<IFunction> functions = new List<IFunction>();

		public static void H(IFunction function) {
			// The lock keeps registrations from several threads from corrupting the list.
			lock (functions) {
				functions.Add(function);
			}
		}
	}
}

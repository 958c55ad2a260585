/*
 * Turns a client-facing type name into a handler wrapped in WW. s finds the name's index in W,
 * ignoring case under the current culture, and takes the key at that same index in handlerKeys.
 * CreateHandler then builds the WD for that key, so "cloudhub" at index 1 becomes "datahubh" and a
 * UBf.
 */
using System;
using cos210O;

namespace cos210O{
	internal class UBo
	{
		/// <summary>
		/// W and handlerKeys are parallel arrays, so they must keep the same length and order
		/// because s reads handlerKeys by W's index.
		/// </summary>
		public static readonly string[] W;
		private static readonly string[] handlerKeys;

		static UBo()
		{
			W = new string[]
			{
				"ado",
				"cloudhub",
				"apiserver",
				"sync",
				"arcesb",
				"xls",
				"rssis",
				"bt"
			};
			handlerKeys = new string[]
			{
				"ado",
				"datahubh",
				"odatah",
				"synch",
				"connector",
				"xls",
				"rssis",
				"bt"
			};
		}

		public static WW s(string a)
		{
			// -1 means no match; the loop stops at the first matching entry.
			int num = -1;
			for (int i = 0; i < W.Length; i++)
			{
				if (W[i].Equals(a, StringComparison.CurrentCultureIgnoreCase))
				{
					num = i;
					break;
				}
			}
			if (num == -1)
			{
				return null;
			}
			WD wD = UBo.CreateHandler(handlerKeys[num]);
			if (wD == null)
			{
				return null;
			}
			return new WW(wD);
		}

		/// <summary>
		/// Returns null for a key not listed here, and s passes that on as null.
		/// </summary>
		private static WD CreateHandler(string a)
		{
			if ("ado".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBK();
			}
			if ("datahubh".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBf();
			}
			if ("odatah".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBm();
			}
			if ("synch".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBV();
			}
			if ("connector".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBq();
			}
			if ("xls".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBW();
			}
			if ("rssis".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBD();
			}
			if ("bt".Equals(a, StringComparison.CurrentCultureIgnoreCase))
			{
				return new UBl();
			}
			return null;
		}
	}
}

/*
 * Validates the dimensions and filters of a HubSpot analytics request against rule tables.
 * Initialize fills u, holding dimension lists per report and rule kind, and g, holding filter
 * lists per report, period and rule kind. CheckDimensions and CheckFilters count how many supplied
 * names match each rule's list and throw what HubSpotErrors.D returns when a count breaks the
 * rule. PeriodIndex turns a period string into the index g expects, and Join formats a rule's list
 * for the error text.
 */
using System;
using System.Text;
using dho210N;
using EvdeFen.Sql;
using dho210N.Properties;

namespace dho210N {
	/// <summary>
	/// Tables are indexed by report (position in Reports, 0..5), by period (position in Periods, 0..6), and by
	/// rule kind 0..5: 0 all required, 1 exactly one, 2 at least one, 4 at most one, 5 forbidden;
	/// rule 3 has no check.
	/// </summary>
	internal class HubSpotAnalyticsReportRules {
		public static string[] Reports = { "AnalyticsContents", "AnalyticsBreakdowns", "AnalyticsSessions", "AnalyticsEventCompletions", "AnalyticsForms", "AnalyticsSocialAssists" };

		public static string[] Periods = { "total", "daily", "weekly", "monthly", "summarize/daily", "summarize/weekly", "summarize/monthly" };

		/// <summary>
		/// Both tables stay null until Initialize runs, so Initialize must be called before CheckDimensions or CheckFilters.
		/// </summary>
		public static string[][][] u = new string[6][][];

		/// <summary>
		/// Indexed [report][period][rule]; Initialize gives each of the 6 x 7 x 6 cells an empty
		/// array before any rule is set.
		/// </summary>
		public static string[][][][] g = new string[6][][][];

		/// <summary>
		/// Each call assigns new arrays to every cell, so entries put in the tables from elsewhere
		/// are replaced on a repeat call.
		/// </summary>
		public static void Initialize() {
			for (int i = 0; i < 6; i++) {
				u[i] = new string[6][];
				g[i] = new string[7][][];

				for (int j = 0; j < 6; j++) {
					u[i][j] = new string[0];
				}

				for (int j = 0; j < 7; j++) {
					g[i][j] = new string[6][];

					for (int k = 0; k < 6; k++) {
						g[i][j][k] = new string[0];
					}
				}
			}

			// These two arrays are placed by reference in many cells, so changing one of their
			// elements changes that rule for every report and period at once.
			string[] required = { "filter" };
			string[] forbidden = { "filterid", "sort", "sortdirection" };

			// For every report, daily, weekly and monthly (indexes 1 to 3) require filter, and the
			// three summarize periods (4 to 6) forbid filterid, sort and sortdirection; total
			// (index 0) gets no filter rule.
			for (int i = 0; i < 6; i++) {
				g[i][4][5] = forbidden;
				g[i][5][5] = forbidden;
				g[i][6][5] = forbidden;
				g[i][1][0] = required;
				g[i][2][0] = required;
				g[i][3][0] = required;
			}

			// Only rule kind 1 is set for dimensions, so each report needs exactly one match
			// against its list: a count of 1 passes, while 0 or 2 fails.
			u[0][1] = new string[] { "landing-pages", "standard-pages", "blog-posts", "listing-pages", "knowledge-articles", "pages" };
			u[1][1] = new string[] { "totals", "sources", "geolocation", "utm-campaigns", "utm-contents", "utm-mediums", "utm-sources", "utm-terms" };
			u[2][1] = new string[] { "sessions" };
			u[3][1] = new string[] { "event-completions" };
			u[4][1] = new string[] { "forms" };
			u[5][1] = new string[] { "social-assists" };
		}

		public static void CheckDimensions(int report, string dimensions) {
			string kind = "dimensions";
			string[] given = ax.Vf(dimensions, ",");
			// count adds one for every pair of supplied and listed name that ax.fc matches, so a
			// repeated name counts twice and can break an exactly-one or at-most-one rule.
			for (int rule = 0; rule < 6; rule++) {
				int count = 0;
				foreach (string name in given) {
					foreach (string allowed in u[report][rule]) {
						if (ax.fc(allowed, name)) {
							count++;
						}
					}
				}

				// An empty list means the rule kind is not in force; a list under kind 3 would
				// also be ignored, since the switch has no case for it.
				if (u[report][rule].Length > 0) {
					switch (rule) {
						case 0: {
							// Rule 0 needs count to equal the list length: with a one-name list, a
							// count of 1 passes and 0 fails.
							if (count != u[report][rule].Length) {
								throw HubSpotErrors.D("500", "These {0} are required by the service: {1}", new object[] { kind, Join(u[report][rule]) });
							}
							break;
						}
						case 1: {
							if (count != 1) {
								throw HubSpotErrors.D("500", "You have to specify exactly one of these {0}: {1}", new object[] { kind, Join(u[report][rule]) });
							}
							break;
						}
						case 2: {
							if (count < 1) {
								throw HubSpotErrors.D("500", "You have to specify at least one of these {0}: {1}", new object[] { kind, Join(u[report][rule]) });
							}
							break;
						}
						case 4: {
							if (!(((count == 0) || (count == 1)))) {
								throw HubSpotErrors.D("500", "You have to specify at most one of these {0}: {1}", new object[] { kind, Join(u[report][rule]) });
							}
							break;
						}
						case 5: {
							if (count > 0) {
								throw HubSpotErrors.D("500", "You can not specify one of these {0}: {1}", new object[] { kind, Join(u[report][rule]) });
							}
							break;
						}
					}
				}
			}
		}

		public static void CheckFilters(int report, int period, JavaStyleList<string> filters) {
			string kind = "filters";
			bool hasFirst = false;
			bool hasSecond = false;
			TypedItemEnumeration<string> names = filters.Elements();
			try {
				while (names.MoveNext()) {
					string name = names.Current;
					if (ax.fc(name, "firstdrilldown")) {
						hasFirst = true;
					} else {
						if (ax.fc(name, "seconddrilldown")) {
							hasSecond = true;
						}
					}
				}
			}
			finally {
				if (names != null) {
					((IDisposable)names).Dispose();
				}
			}

			// A second drilldown filter without a first one is rejected before any table rule is
			// checked.
			if ((hasSecond && !(hasFirst))) {
				throw HubSpotErrors.D("500", "These {0} are required by the service: {1}", new object[] { kind, "FirstDrilldown" });
			}

			for (int rule = 0; rule < 6; rule++) {
				int count = 0;
				// A fresh enumeration is taken for each rule kind because the previous one was
				// disposed in its finally block.
				names = filters.Elements();
				try {
					while (names.MoveNext()) {
						string name = names.Current;
						foreach (string allowed in g[report][period][rule]) {
							if (ax.fc(allowed, name)) {
								count++;
							}
						}
					}
				}
				finally {
					if (names != null) {
						((IDisposable)names).Dispose();
					}
				}

				if (g[report][period][rule].Length > 0) {
					switch (rule) {
						case 0: {
							if (count != g[report][period][rule].Length) {
								throw HubSpotErrors.D("500", "These {0} are required by the service: {1}", new object[] { kind, Join(g[report][period][rule]) });
							}
							break;
						}
						case 1: {
							if (count != 1) {
								throw HubSpotErrors.D("500", "You have to specify exactly one of these {0}: {1}", new object[] { kind, Join(g[report][period][rule]) });
							}
							break;
						}
						case 2: {
							if (count < 1) {
								throw HubSpotErrors.D("500", "You have to specify at least one of these {0}: {1}", new object[] { kind, Join(g[report][period][rule]) });
							}
							break;
						}
						case 4: {
							if (!(((count == 0) || (count == 1)))) {
								throw HubSpotErrors.D("500", "You have to specify at most one of these {0}: {1}", new object[] { kind, Join(g[report][period][rule]) });
							}
							break;
						}
						case 5: {
							if (count > 0) {
								throw HubSpotErrors.D("500", "You can not specify one of these {0}: {1}", new object[] { kind, Join(g[report][period][rule]) });
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares with string.Equals, so the text must equal an entry exactly: summarize/weekly
		/// gives 5, while Weekly throws.
		/// </summary>
		public static int PeriodIndex(string period) {
			for (int i = 0; i < 7; i++) {
				if (Periods[i].Equals(period)) {
					return i;
				}
			}

			throw HubSpotErrors.D("500", "You have to specify a valid time period.", new object[0]);
		}

		/// <summary>
		/// Separates with a bare comma and adds none at the end: filterid, sort and sortdirection
		/// give filterid,sort,sortdirection, and an empty list gives an empty string.
		/// </summary>
		private static string Join(string[] values) {
			StringBuilder s = new StringBuilder();
			int length = values.Length;
			for (int i = 0; i < length; i++) {
				s.Append(values[i]);
				if (i < (length - 1)) {
					s.Append(",");
				}
			}

			return s.ToString();
		}
	}
}

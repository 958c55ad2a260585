/*
 * Exposes fixed descriptive metadata for the provider build and maps a host product name to a
 * behavior object. ProviderInfo serves constant strings, property-name lists and lazily built
 * capability and operator lists, and answers GetProperty lookups by testing the requested name
 * against a chain of keys. GetBehaviors passes the name to BehaviorFactory. BehaviorFactory finds
 * the name in Products, takes the profile string at the same index from Profiles, and builds a Wx
 * for it wrapped in a Wk.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using bj210Q;

namespace bj210Q
{
	sealed class ProviderInfo
	{
		public const string BuildNumber = "8091";

		public const string DataSource = "JIRA";

		public const string ProductCode = "BJRGA";

		public const string AssemblyName = "System.Data.CData.JIRA";

		public const string Edition = "ADO.NET Provider .NET 4.0";

		public const string Version = "21.0.8091.0";

		public const string ProductName = "CData ADO.NET Provider for JIRA 2021";

		public static bool Active = true;

		/// <summary>
		/// The getters below return these arrays themselves rather than copies, so a caller that
		/// writes into one changes what every later caller sees.
		/// </summary>
		private static string[] PasswordProperties = new string[] {
			"CertificateStorePassword",
			"FirewallPassword",
			"OdaPassword",
			"Password",
			"ProxyPassword",
			"PWD",
			"SSLClientCertPassword",
			"SSOPassword"
		};

		private static string[] SecretProperties = new string[] {
			"APIToken",
			"AuthKey",
			"AuthToken",
			"OAuthAccessToken",
			"OAuthAccessTokenSecret",
			"OAuthClientSecret",
			"OAuthEncryptKey",
			"OAuthRefreshToken",
			"OAuthVerifier",
			"OEMKey",
			"PLI",
			"SSLClientCert",
			"SSOAppPassword"
		};

		private static string[] OAuthSettingProperties = new string[] {
			"CloudId",
			"OAuthAccessToken",
			"OAuthAccessTokenSecret",
			"OAuthExpiresIn",
			"OAuthRefreshToken",
			"OAuthTokenTimestamp"
		};

		/// <summary>
		/// An empty array, so GetExtraProperties returns zero names rather than null.
		/// </summary>
		private static string[] ExtraProperties = new string[0];

		private static string[] Operators;

		private static object CapabilitiesLock = new object();

		private static string Capabilities;

		public static string GetCapabilities()
		{
			string result;
			// The string is built at most once under CapabilitiesLock and reused afterwards; it
			// keeps its trailing comma, so splitting on ',' yields a final empty entry.
			lock (CapabilitiesLock)
			{
				if (Capabilities == null)
				{
					Capabilities = "oauth,transactions,assignedid,select,insert,update,delete,orderby,bulkinsert,";
				}
				result = Capabilities;
			}
			return result;
		}

		public static string[] GetOperators()
		{
			// The array is built on the first call and cached, and each later call returns that
			// same array instance.
			if (Operators == null)
			{
				List<string> list = new List<string>();
				list.Add("=");
				list.Add("!=");
				list.Add(">");
				list.Add(">=");
				list.Add("<");
				list.Add("<=");
				list.Add("AND");
				list.Add("OR");
				list.Add("BETWEEN");
				Operators = list.ToArray();
			}
			return Operators;
		}

		public static Wk GetBehaviors(string name)
		{
			return BehaviorFactory.Create(name);
		}

		public static string[] GetSecretProperties()
		{
			return SecretProperties;
		}

		public static string[] GetPasswordProperties()
		{
			return PasswordProperties;
		}

		public static string[] GetOAuthSettingProperties()
		{
			return OAuthSettingProperties;
		}

		public static string[] GetExtraProperties()
		{
			return ExtraProperties;
		}

		public static void EnableFips()
		{
			new n().F("UseFIPSCompliantAPI=true");
		}

		public static string GetProperty(string name)
		{
			// Keys are tested in order with Vo.ao and the first one it accepts decides the result;
			// a name that no key accepts falls through to null at the end.
			if (Vo.ao("Product", name))
			{
				return ProductName;
			}
			if (Vo.ao("Edition", name))
			{
				return Edition;
			}
			if (Vo.ao("Version", name))
			{
				return "21.0.8091.0";
			}
			if (Vo.ao("Datasource", name))
			{
				return DataSource;
			}
			if (Vo.ao("NodeId", name))
			{
				return kBD.M();
			}
			if (Vo.ao("HelpURL", name))
			{
				return "https://docs.provider.example/help/BJG/ado/default.htm";
			}
			if (Vo.ao("SKU", name))
			{
				return "BJG";
			}
			if (Vo.ao("Lang", name))
			{
				return "en";
			}
			if (Vo.ao("License", name))
			{
				return ExT.v();
			}
			if (Vo.ao("Location", name))
			{
				return Assembly.GetExecutingAssembly().Location;
			}
			if (Vo.ao("Environment", name))
			{
				return Environment.Version.ToString();
			}
			if (Vo.ao("DataSyncVersion", name))
			{
				return "Standard";
			}
			if (Vo.ao("DataSyncCategory", name))
			{
				return "Source";
			}
			if (Vo.ao("AppCfg", name))
			{
				return "";
			}
			if (Vo.ao("DefaultLocation", name))
			{
				return GetDefaultLocation();
			}
			if (Vo.ao("RealDB", name))
			{
				return "false";
			}
			if (Vo.ao("MarketingCategory", name))
			{
				return "popular,crm";
			}
			if (Vo.ao("SNO", name))
			{
				// Any exception from ExT.j is caught and turned into null, so to the caller a
				// failure here looks the same as an unknown name.
				try
				{
					return ExT.j((bool[])null, (bool[])null, (int[])null);
				}
				catch (Exception)
				{
					return null;
				}
			}
			return null;
		}

		public static FMB GetLicense()
		{
			return ExT.j();
		}

		private static string GetDefaultLocation()
		{
			// The %APPDATA% token is returned unexpanded; this method does not resolve it to a
			// real folder.
			return "%APPDATA%\\CData\\JIRA Data Provider\\Schema";
		}
	}
	class BehaviorFactory
	{
		/// <summary>
		/// Products and Profiles are parallel arrays: the entry at index i of Products selects the
		/// profile at the same index, so both must keep the same length and order.
		/// </summary>
		public static readonly string[] Products = new string[8]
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

		private static readonly string[] Profiles = new string[8]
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

		public static Wk Create(string text)
		{
			int index = -1;
			// The search is linear and case-insensitive under current-culture rules. For example,
			// "SYNC" matches index 3, which gives profile "synch" and so an Exi. A name with no
			// match leaves index at -1, so Create returns null.
			for (int i = 0; i < Products.Length; i++)
			{
				if (Products[i].Equals(text, StringComparison.CurrentCultureIgnoreCase))
				{
					index = i;
					break;
				}
			}
			if (index == -1)
			{
				return null;
			}
			Wx profile = CreateProfile(Profiles[index]);
			if (profile == null)
			{
				return null;
			}
			return new Wk(profile);
		}

		private static Wx CreateProfile(string text)
		{
			// Each profile string maps to one Wx type; a string with no branch returns null, which
			// Create also turns into null.
			if ("ado".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new Exq();
			}
			if ("datahubh".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new Exc();
			}
			if ("odatah".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new ExS();
			}
			if ("synch".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new Exi();
			}
			if ("connector".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new Exr();
			}
			if ("xls".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new ExU();
			}
			if ("rssis".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new ExJ();
			}
			if ("bt".Equals(text, StringComparison.CurrentCultureIgnoreCase))
			{
				return new ExW();
			}
			return null;
		}
	}
}

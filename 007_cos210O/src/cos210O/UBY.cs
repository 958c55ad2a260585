/*
 * Holds fixed provider identity strings and lists of connection-property names, all set once in
 * the static constructor, and answers lookups against them. D matches a requested property name
 * through Bc.DY against a chain of known names and returns a constant or a value from another
 * class, or null for an unknown name. a and H build their results on first call and then return
 * the same cached string or array. W(string) hands the name to UBo.s to get a handler wrapper.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using cos210O;

namespace cos210O{
	internal sealed class UBY
	{
		public static string q;
		public static string n;
		public static string p;
		public static string ftd;
		public static string L;
		public static string G;
		public static string fte;
		/// <summary>
		/// These name arrays are returned by reference from f, s, T and W(), so any change a caller
		/// makes to an element is seen by every later caller.
		/// </summary>
		private static string[] passwordProperties;
		private static string[] secretProperties;
		private static string[] oauthTokenProperties;
		private static string[] accessTokenProperties;
		private static string[] operators;
		/// <summary>
		/// Guards only the first-call fill of supportedFeatures in a.
		/// </summary>
		private static object syncRoot;
		private static string supportedFeatures;
		public static bool ftm;

		static UBY()
		{
			q = "8091";
			n = "Microsoft Project";
			p = "CORGA";
			ftd = "System.Data.CData.MicrosoftProject";
			L = "ADO.NET Provider .NET 4.0";
			G = "21.0.8091.0";
			fte = "CData ADO.NET Provider for Microsoft Project 2021";
			passwordProperties = new string[]
			{
				"FirewallPassword",
				"OdaPassword",
				"Password",
				"ProxyPassword",
				"PWD",
				"State"
			};
			secretProperties = new string[]
			{
				"OAuthAccessToken",
				"OAuthClientSecret",
				"OAuthEncryptKey",
				"OAuthRefreshToken",
				"OAuthVerifier",
				"OEMKey",
				"PLI"
			};
			oauthTokenProperties = new string[]
			{
				"OAuthAccessToken",
				"OAuthExpiresIn",
				"OAuthRefreshToken",
				"OAuthTokenTimestamp"
			};
			accessTokenProperties = new string[]
			{
				"OAuthAccessToken"
			};
			syncRoot = new object();
			ftm = true;
		}

		public static string a()
		{
			lock (syncRoot)
			{
				if (supportedFeatures == null)
				{
					// The feature list ends with a trailing comma after its ninth name.
					supportedFeatures = "oauth,transactions,select,insert,update,delete,bulkinsert,bulkupdate,bulkdelete,";
				}
				return supportedFeatures;
			}
		}

		public static string[] H()
		{
			// Built on the first call only; later calls return the same eight-entry array, with
			// the six comparison operators before AND and OR.
			if (operators == null)
			{
				List<string> list = new List<string>();
				list.Add("=");
				list.Add("!=");
				list.Add(">");
				list.Add("<");
				list.Add(">=");
				list.Add("<=");
				list.Add("AND");
				list.Add("OR");
				operators = list.ToArray();
			}
			return operators;
		}

		/// <summary>
		/// Gives null when UBo.s finds no handler for the name.
		/// </summary>
		public static WW W(string b)
		{
			return UBo.s(b);
		}

		public static string[] s()
		{
			return secretProperties;
		}

		public static string[] f()
		{
			return passwordProperties;
		}

		public static string[] T()
		{
			return oauthTokenProperties;
		}

		public static string[] W()
		{
			return accessTokenProperties;
		}

		/// <summary>
		/// Passes the fixed setting string to a new c instance that is not kept afterwards.
		/// </summary>
		public static void c()
		{
			new c().a("UseFIPSCompliantAPI=true");
		}

		/// <summary>
		/// Tests each known name in turn and returns on the first match, so "Edition" yields L and
		/// "Datasource" yields n. A name matching none of them falls through to null.
		/// </summary>
		public static string D(string propertyName)
		{
			if (Bc.DY("Product", propertyName))
			{
				return fte;
			}
			if (Bc.DY("Edition", propertyName))
			{
				return L;
			}
			if (Bc.DY("Version", propertyName))
			{
				// Same text as G, written as a literal.
				return "21.0.8091.0";
			}
			if (Bc.DY("Datasource", propertyName))
			{
				return n;
			}
			if (Bc.DY("NodeId", propertyName))
			{
				return jAm.G();
			}
			if (Bc.DY("HelpURL", propertyName))
			{
				return "https://cdn.provider.example/help/COG/ado/default.htm";
			}
			if (Bc.DY("SKU", propertyName))
			{
				return "COG";
			}
			if (Bc.DY("Lang", propertyName))
			{
				return "en";
			}
			if (Bc.DY("License", propertyName))
			{
				return UBI.p();
			}
			if (Bc.DY("Location", propertyName))
			{
				return Assembly.GetExecutingAssembly().Location;
			}
			if (Bc.DY("Environment", propertyName))
			{
				return Environment.Version.ToString();
			}
			if (Bc.DY("DataSyncVersion", propertyName))
			{
				return "Starter";
			}
			if (Bc.DY("DataSyncCategory", propertyName))
			{
				return "Source";
			}
			if (Bc.DY("AppCfg", propertyName))
			{
				return "";
			}
			if (Bc.DY("DefaultLocation", propertyName))
			{
				return GetDefaultLocation();
			}
			if (Bc.DY("RealDB", propertyName))
			{
				return "false";
			}
			if (Bc.DY("MarketingCategory", propertyName))
			{
				return "collaboration";
			}
			// Any exception from UBI.H is caught and turned into null, the same result as an
			// unknown name.
			if (Bc.DY("SNO", propertyName))
			{
				try
				{
					return UBI.H((bool[])null, (bool[])null, (int[])null);
				}
				catch (Exception)
				{
					return null;
				}
			}
			return null;
		}

		public static gBK E()
		{
			return UBI.H();
		}

		/// <summary>
		/// %APPDATA% is returned unexpanded.
		/// </summary>
		private static string GetDefaultLocation()
		{
			return "%APPDATA%\\CData\\MicrosoftProject Data Provider\\Schema";
		}
	}
}

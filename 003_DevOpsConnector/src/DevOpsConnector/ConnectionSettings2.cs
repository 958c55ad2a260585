/*
 * Supplies the provider's fixed metadata: product and version strings, lists of sensitive
 * connection property names, supported operations and comparison operators, and single values
 * looked up by key name. The static constructor fills every field before any static member runs,
 * so the getters never see the lists or the lock object unset. Supported operations and comparison
 * operators are built on first request and cached in static fields. GetConnectionProperty picks a
 * value by key name from these fields, from literals, or from LicenseValidator, NodeIdProvider and
 * the running assembly. Provider lookup is passed on to ProviderRegistry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace DevOpsConnector
{
	internal sealed class ConnectionSettings2
	{
		public ConnectionSettings2()
		{
		}

		/// <summary>
		/// Builds the comma-separated operation list once under syncRoot, then returns that cached
		/// string on every later call. The list ends with a trailing comma, so splitting it on
		/// commas yields an empty last entry. Monitor.Enter sets flag only when the lock is taken,
		/// and the finally block releases it only in that case.
		/// </summary>
		public static string GetSupportedOperations()
		{
			bool flag = false;
			string result;
			try
			{
				Monitor.Enter(ConnectionSettings2.syncRoot, ref flag);
				if (ConnectionSettings2.supportedOperations == null)
				{
					ConnectionSettings2.supportedOperations = "oauth,select,bulkinsert,bulkupdate,insert,update,delete,orderby,replicate,";
				}
				result = ConnectionSettings2.supportedOperations;
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(ConnectionSettings2.syncRoot);
				}
			}
			return result;
		}

		/// <summary>
		/// Builds the operator array on the first call without taking a lock, then returns the same
		/// cached array every time. Callers get the shared instance rather than a copy, so changing
		/// an element changes it for all later callers.
		/// </summary>
		public static string[] GetComparisonOperators()
		{
			bool flag = ConnectionSettings2.comparisonOperators == null;
			if (flag)
			{
				List<string> list = new List<string>()
				{
					"=",
					"!=",
					"<",
					"<=",
					">",
					">=",
					"IN"
				};
				ConnectionSettings2.comparisonOperators = list.ToArray();
			}
			return ConnectionSettings2.comparisonOperators;
		}

		/// <summary>
		/// Returns null when ProviderRegistry has no match for driverType or cannot create its
		/// driver.
		/// </summary>
		public static ProviderConnection FindConnection(string driverType)
		{
			return ProviderRegistry.FindProvider(driverType);
		}

		/// <summary>
		/// Each of these getters returns the shared static array itself, so an edit by a caller is
		/// seen by everyone.
		/// </summary>
		public static string[] GetSecretProperties()
		{
			return ConnectionSettings2.secretProperties;
		}

		public static string[] GetPasswordProperties()
		{
			return ConnectionSettings2.passwordProperties;
		}

		public static string[] GetTokenProperties()
		{
			return ConnectionSettings2.tokenProperties;
		}

		public static string[] GetEmptyProperties()
		{
			return ConnectionSettings2.emptyProperties;
		}

		/// <summary>
		/// Passes a fixed setting string to a new ConnectionStringParser, which is not kept after
		/// the call.
		/// </summary>
		public static void ApplyFipsSetting()
		{
			new ConnectionStringParser().k("UseFIPSCompliantAPI=true");
		}

		/// <summary>
		/// Tests nodeId against each key name in turn with StringUtil.yr, and the first test that
		/// passes decides the result. If none passes, the result is null. For example, with
		/// "Version" the first two tests fail, the third passes and the literal version string is
		/// returned.
		/// </summary>
		public static string GetConnectionProperty(string nodeId)
		{
			bool flag = StringUtil.yr("Product", nodeId);
			string result;
			if (flag)
			{
				result = ConnectionSettings2.ProductName;
			}
			else
			{
				flag = StringUtil.yr("Edition", nodeId);
				if (flag)
				{
					result = ConnectionSettings2.EditionName;
				}
				else
				{
					flag = StringUtil.yr("Version", nodeId);
					if (flag)
					{
						// Holds the same text as VersionNumber, so the two must be changed
						// together.
						result = "22.0.8257.0";
					}
					else
					{
						flag = StringUtil.yr("Datasource", nodeId);
						if (flag)
						{
							result = ConnectionSettings2.DatasourceName;
						}
						else
						{
							flag = StringUtil.yr("NodeId", nodeId);
							if (flag)
							{
								result = NodeIdProvider.w();
							}
							else
							{
								flag = StringUtil.yr("HelpURL", nodeId);
								if (flag)
								{
									result = "https://cdn.provider-docs.example/help/HNH/ado/default.htm";
								}
								else
								{
									flag = StringUtil.yr("SKU", nodeId);
									if (flag)
									{
										result = "HNH";
									}
									else
									{
										flag = StringUtil.yr("Lang", nodeId);
										if (flag)
										{
											result = "en";
										}
										else
										{
											flag = StringUtil.yr("License", nodeId);
											if (flag)
											{
												result = LicenseValidator.GetLicenseStatusText();
											}
											else
											{
												flag = StringUtil.yr("Location", nodeId);
												if (flag)
												{
													// Gives the file path of the assembly that holds
													// this class.
													result = Assembly.GetExecutingAssembly().Location;
												}
												else
												{
													flag = StringUtil.yr("Environment", nodeId);
													if (flag)
													{
														// Gives the common language runtime version as text,
														// not the provider version.
														result = Environment.Version.ToString();
													}
													else
													{
														flag = StringUtil.yr("DataSyncVersion", nodeId);
														if (flag)
														{
															result = "Enterprise";
														}
														else
														{
															flag = StringUtil.yr("DataSyncCategory", nodeId);
															if (flag)
															{
																result = "Source";
															}
															else
															{
																flag = StringUtil.yr("AppCfg", nodeId);
																if (flag)
																{
																	result = "OAUTH_WEB";
																}
																else
																{
																	flag = StringUtil.yr("DefaultLocation", nodeId);
																	if (flag)
																	{
																		result = ConnectionSettings2.GetDefaultLocation();
																	}
																	else
																	{
																		flag = StringUtil.yr("RealDB", nodeId);
																		if (flag)
																		{
																			result = "false";
																		}
																		else
																		{
																			flag = StringUtil.yr("MarketingCategory", nodeId);
																			if (flag)
																			{
																				result = "Other";
																			}
																			else
																			{
																				flag = StringUtil.yr("WhiteLabel", nodeId);
																				if (flag)
																				{
																					result = "false";
																				}
																				else
																				{
																					flag = StringUtil.yr("SNO", nodeId);
																					if (flag)
																					{
																						// A failure reading the serial number is swallowed
																						// here, so the caller gets null, just as for an
																						// unmatched key.
																						try
																						{
																							result = LicenseValidator.GetSerialNumber(null, null, null);
																						}
																						catch (Exception)
																						{
																							result = null;
																						}
																					}
																					else
																					{
																						result = null;
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		public static LicenseInfo GetLicense()
		{
			return LicenseValidator.GetLicenseInfo();
		}

		/// <summary>
		/// Returns the path with %APPDATA% still in it; this method does not expand it.
		/// </summary>
		private static string GetDefaultLocation()
		{
			return "%APPDATA%\\CData\\AzureDevOps Data Provider\\Schema";
		}

		/// <summary>
		/// Runs once before any static member is used, so syncRoot and the property lists exist
		/// before the first getter call. IsInitialized is set last, after every other field has
		/// been assigned.
		/// </summary>
		static ConnectionSettings2()
		{
            ConnectionSettings2.BuildNumber = "8257";
            ConnectionSettings2.DatasourceName = "Azure DevOps";
            ConnectionSettings2.ProductCode = "HNRHA";
            ConnectionSettings2.ProviderId = "System.Data.CData.AzureDevOps";
            ConnectionSettings2.EditionName = "ADO.NET Provider .NET 4.0";
            ConnectionSettings2.VersionNumber = "22.0.8257.0";
            ConnectionSettings2.ProductName = "CData ADO.NET Provider for Azure DevOps 2022";
            ConnectionSettings2.passwordProperties = new string[]
            {
                "FirewallPassword",
                "OdaPassword",
                "Password",
                "ProxyPassword",
                "PWD"
            };
            ConnectionSettings2.secretProperties = new string[]
            {
                "OAuthAccessToken",
                "OAuthClientSecret",
                "OAuthEncryptKey",
                "OAuthRefreshToken",
                "OAuthVerifier",
                "OEMKey",
                "PersonalAccessToken",
                "PLI"
            };
            // OAuthAccessToken and OAuthRefreshToken appear both here and in secretProperties.
            ConnectionSettings2.tokenProperties = new string[]
            {
                "OAuthAccessToken",
                "OAuthExpiresIn",
                "OAuthRefreshToken",
                "OAuthTokenTimestamp"
            };
            // A zero-length array shared by every caller of GetEmptyProperties.
            ConnectionSettings2.emptyProperties = new string[0];
            ConnectionSettings2.syncRoot = new object();
            ConnectionSettings2.IsInitialized = true;
        }

		public static string BuildNumber;

		public static string DatasourceName;

		public static string ProductCode;

		public static string ProviderId;

		public static string EditionName;

		public static string VersionNumber;

		public static string ProductName;

		private static string[] passwordProperties;

		private static string[] secretProperties;

		private static string[] tokenProperties;

		private static string[] emptyProperties;

		private static string[] comparisonOperators;

		private static object syncRoot;

		private static string supportedOperations;

		public static bool IsInitialized;
	}
}

/*
 * Resolves a provider alias to a connection that wraps a newly created driver. FindProvider
 * searches ProviderAliases for the alias, ignoring case under the current culture. It then takes
 * the key at the same position in DriverKeys, and CreateDriver turns that key into a driver
 * instance. A miss at either step returns null.
 */
using System;

namespace DevOpsConnector
{
	internal class ProviderRegistry
	{
		public ProviderRegistry()
		{
		}

		/// <summary>
		/// For example, "CloudHub" matches index 1, which maps to "datahubh", so the result wraps a
		/// DataHubDriver. A null or unknown alias leaves num at -1, so null is returned.
		/// </summary>
		public static ProviderConnection FindProvider(string a)
		{
			int num = -1;
			for (int i = 0; i < ProviderRegistry.ProviderAliases.Length; i++)
			{
				bool flag = ProviderRegistry.ProviderAliases[i].Equals(a, StringComparison.CurrentCultureIgnoreCase);
				if (flag)
				{
					num = i;
					break;
				}
			}
			bool flag2 = num == -1;
			ProviderConnection result;
			if (flag2)
			{
				result = null;
			}
			else
			{
				// The alias index is reused on DriverKeys, so both arrays must keep the same
				// length and order.
				IProviderDriver driver = ProviderRegistry.CreateDriver(ProviderRegistry.DriverKeys[num]);
				bool flag3 = driver == null;
				if (flag3)
				{
					result = null;
				}
				else
				{
					result = new ProviderConnection(driver);
				}
			}
			return result;
		}

		/// <summary>
		/// Creates a new driver on each call and returns null for a key it does not list.
		/// </summary>
		private static IProviderDriver CreateDriver(string a)
		{
			bool flag = "ado".Equals(a, StringComparison.CurrentCultureIgnoreCase);
			IProviderDriver result;
			if (flag)
			{
				result = new AdoDriver();
			}
			else
			{
				flag = "datahubh".Equals(a, StringComparison.CurrentCultureIgnoreCase);
				if (flag)
				{
					result = new DataHubDriver();
				}
				else
				{
					flag = "odatah".Equals(a, StringComparison.CurrentCultureIgnoreCase);
					if (flag)
					{
						result = new ODataDriver();
					}
					else
					{
						flag = "synch".Equals(a, StringComparison.CurrentCultureIgnoreCase);
						if (flag)
						{
							result = new SyncDriver();
						}
						else
						{
							flag = "connector".Equals(a, StringComparison.CurrentCultureIgnoreCase);
							if (flag)
							{
								result = new ConnectorDriver();
							}
							else
							{
								flag = "xls".Equals(a, StringComparison.CurrentCultureIgnoreCase);
								if (flag)
								{
									result = new ConnectionPropertyCatalog();
								}
								else
								{
									flag = "rssis".Equals(a, StringComparison.CurrentCultureIgnoreCase);
									if (flag)
									{
										result = new ConnectionPropertyCatalog2();
									}
									else
									{
										flag = "bt".Equals(a, StringComparison.CurrentCultureIgnoreCase);
										if (flag)
										{
											result = new BulkTransferDriver();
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
			return result;
		}

		static ProviderRegistry()
		{
			// Entry i here pairs with DriverKeys[i]; reordering one array without the other maps
			// aliases to the wrong driver.
			ProviderRegistry.ProviderAliases = new string[]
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
			ProviderRegistry.DriverKeys = new string[]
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

		/// <summary>
		/// readonly fixes only the array reference; its elements can still be overwritten.
		/// </summary>
		public static readonly string[] ProviderAliases;

		private static readonly string[] DriverKeys;
	}
}

/*
 * Exposes virtual tables built from real ones by name suffix, when the PhantomTables connection
 * property enables them. A name ending in "_queryall" becomes a VIEW over the base table, with the
 * extra setting other:usequeryall set to true. A name ending in "_columnsubset" plus two ordered
 * characters keeps only the base columns whose first letter falls in that range.
 * GetPhantomTableInfo and GetPhantomColumns both parse the name, look up the base table through
 * the connection, and re-describe its metadata under the phantom name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Xml.Serialization;
using SalesforceConnector;

namespace SalesforceConnector
{
	internal class PhantomTableProvider : TableInfoProviderBase, EvdeFen.Sql.ISupportConnection
	{
		public EvdeFen.Sql.TableInfo GetPhantomTableInfo(string a, string c, string d)
		{
			// phantomTablesEnabled is set only in SetConnection, so before that call both lookups
			// return null.
			bool flag = !this.phantomTablesEnabled;
			EvdeFen.Sql.TableInfo result;
			if (flag)
			{
				result = null;
			}
			else
			{
				NameDictionary<string, string> overrides = new NameDictionary<string, string>();
				string text = null;
				string text2;
				string description;
				bool flag2 = PhantomTableProvider.IsQueryAllTable(d);
				if (flag2)
				{
					// The length passed is the name length minus the suffix length. For
					// "Account_queryall" (16 characters) it is 7, exactly the span of "Account".
					text2 = StringHelper.S(d, 0, d.Length - "_queryall".Length);
					text = "VIEW";
					description = "Performs queries against " + text2 + " that return deleted and archived records";
					overrides.Nv("other:usequeryall", "true");
				}
				else
				{
					string text3 = PhantomTableProvider.GetColumnSubsetRange(d);
					bool flag3 = StringUtil.IsNullOrEmpty(text3);
					if (flag3)
					{
						result = null;
						return result;
					}
					// For "Account_columnsubsetaf" (22 characters) the length passed is 22 - (13 +
					// 2) = 7, again the span of "Account".
					text2 = StringHelper.S(d, 0, d.Length - ("_columnsubset".Length + text3.Length));
					description = "Subset of columns available in " + text2;
				}
				EvdeFen.Sql.TableInfo tableInfo = ConnectionStringParser2.O(this.connection, a, c, text2, true, true);
				bool flag4 = text == null;
				if (flag4)
				{
					text = tableInfo.GetTableType();
				}
				// extraInfo holds alternating name and value entries. A base name whose lowercase
				// form is a key of overrides takes the override value, and the loop that follows
				// appends each key enumerated from overrides with its value.
				ItemList<string> extraInfo = new ItemList<string>();
				string[] array = tableInfo.ListExtraInfoNames();
				for (int i = 0; i < array.Length; i++)
				{
					string text4 = array[i];
					string text5 = text4.ToLower();
					bool flag5 = overrides.ContainsKey(text5);
					string value;
					if (flag5)
					{
						value = overrides.U(text5);
						overrides.k(text5);
					}
					else
					{
						value = tableInfo.GetExtraInfo(text4);
					}
					extraInfo.Add(text4);
					extraInfo.Add(value);
				}
				KeyEnumerator keys = StringUtil.ps<string, string>(overrides);
				while (keys.dB())
				{
					string text5 = (string)keys.dN();
					extraInfo.Add(text5);
					extraInfo.Add(overrides.U(text5));
				}
				result = new EvdeFen.Sql.TableInfo(a, c, d, text, tableInfo.GetProperties(), description, false, extraInfo);
			}
			return result;
		}

		public EvdeFen.Sql.ColumnInfo[] GetPhantomColumns(string a, string c, string d)
		{
			bool flag = !this.phantomTablesEnabled;
			EvdeFen.Sql.ColumnInfo[] result;
			if (flag)
			{
				result = null;
			}
			else
			{
				string text = null;
				bool flag2 = PhantomTableProvider.IsQueryAllTable(d);
				string baseTable;
				if (flag2)
				{
					baseTable = StringHelper.S(d, 0, d.Length - "_queryall".Length);
				}
				else
				{
					text = PhantomTableProvider.GetColumnSubsetRange(d);
					bool flag3 = StringUtil.IsNullOrEmpty(text);
					if (flag3)
					{
						result = null;
						return result;
					}
					baseTable = StringHelper.S(d, 0, d.Length - ("_columnsubset".Length + text.Length));
				}
				EvdeFen.Sql.ColumnInfo[] columns = this.connection.GetColumns(a, c, baseTable);
				bool flag4 = columns == null || columns.Length == 0;
				if (flag4)
				{
					result = null;
				}
				else
				{
					// Kept columns get consecutive ordinals starting at 1, so skipped columns
					// leave no gaps. With range "af", the columns Amount, Name and BillingCity
					// become Amount 1 and BillingCity 2.
					TableMetadata columnList = new TableMetadata();
					int i = 1;
					EvdeFen.Sql.ColumnInfo[] array = columns;
					for (int j = 0; j < array.Length; j++)
					{
						EvdeFen.Sql.ColumnInfo columnInfo = array[j];
						bool flag5 = text != null && !PhantomTableProvider.IsColumnInRange(columnInfo.GetColumnName(), text);
						if (!flag5)
						{
							columnList.p(this.CloneColumn(columnInfo, i, a, c, d));
							i++;
						}
					}
					result = columnList.g();
				}
			}
			return result;
		}

		public void SetConnection(EvdeFen.Sql.IDataConnection a)
		{
			this.connection = a;
			this.phantomTablesEnabled = StringUtil.QY(this.connection.GetConnectionProperty("PhantomTables"), false);
		}

		public EvdeFen.Sql.IDataConnection GetConnection()
		{
			EvdeFen.Sql.IDataConnection r = this.connection;
			return r;
		}

		private EvdeFen.Sql.ColumnInfo CloneColumn(EvdeFen.Sql.ColumnInfo a, int c, string d, string e, string h)
		{
			// The copy keeps every attribute of the base column, but takes the new ordinal c, the
			// caller's first two arguments and the phantom table name h.
			EvdeFen.Sql.ColumnInfo result = EvdeFen.Sql.ColumnInfo.CreateFrom(a, c, d, e, h, null, a.GetColumnName(), null, a.GetDataType(), a.GetBinaryDataType(), a.GetColumnSize(), a.GetPrecision(), a.GetScale(), a.GetIsDbGenerated(), a.GetIsOwnedByDB(), a.GetIsHidden(), a.GetIsNullable(), a.GetIsReadonly(), a.GetIsKey(), a.GetIsAutoIncrement(), a.GetDescription(), a.GetReference());
			return result;
		}

		private static bool IsQueryAllTable(string a)
		{
			return a.ToLower().EndsWith("_queryall");
		}

		private static string GetColumnSubsetRange(string a)
		{
			// At least 15 characters are needed: the 13-character suffix plus two range
			// characters.
			bool flag = a.Length < "_columnsubset".Length + 2;
			string result;
			if (flag)
			{
				result = null;
			}
			else
			{
				string text = StringHelper.W(a, a.Length - 2);
				string text2 = "_columnsubset" + text;
				// The suffix test ignores case, and the returned range is lowercased. This matches
				// IsColumnInRange, which lowercases the column's first letter before comparing.
				bool flag2 = !a.ToLower().EndsWith(text2.ToLower());
				if (flag2)
				{
					result = null;
				}
				else
				{
					// Both range characters must pass StringUtil.ct, and a reversed pair such as
					// "fa" returns null.
					bool flag3 = !StringUtil.ct(text[0]) || !StringUtil.ct(text[1]);
					if (flag3)
					{
						result = null;
					}
					else
					{
						bool flag4 = text[0] > text[1];
						if (flag4)
						{
							result = null;
						}
						else
						{
							result = text.ToLower();
						}
					}
				}
			}
			return result;
		}

		private static bool IsColumnInRange(string a, string c)
		{
			bool flag = StringUtil.IsNullOrEmpty(c);
			bool result;
			if (flag)
			{
				result = true;
			}
			else
			{
				// A name for which StringUtil.Qa over ReservedColumnNames gives an index other
				// than -1 is kept in every subset, whatever its first letter.
				bool flag2 = StringUtil.Qa(PhantomTableProvider.ReservedColumnNames, a) != -1;
				if (flag2)
				{
					result = true;
				}
				else
				{
					char c2 = a.ToLower()[0];
					// Both bounds are inclusive: with range "af", BillingCity ('b') is kept and
					// Name ('n') is dropped.
					result = (c2 >= c[0] && c2 <= c[1]);
				}
			}
			return result;
		}

		public static bool IsPhantomTable(string a)
		{
			// A name matches when either suffix form parses, using the same tests as the two
			// lookups.
			return PhantomTableProvider.IsQueryAllTable(a) || !StringUtil.IsNullOrEmpty(PhantomTableProvider.GetColumnSubsetRange(a));
		}

		public PhantomTableProvider()
		{
		}

		private EvdeFen.Sql.IDataConnection connection;

		private bool phantomTablesEnabled;

		/// <summary>
		/// These are ID, the four ModifiedColumns entries, and the SOQL and ExternalIdColumn
		/// dynamic columns set in ProviderConfiguration.ConfigureOptions.
		/// </summary>
		public static string[] ReservedColumnNames = new string[]
		{
			"ID",
			"SystemModstamp",
			"LastModifiedDate",
			"CreatedDate",
			"LoginTime",
			"SOQL",
			"ExternalIdColumn"
		};
	}
}

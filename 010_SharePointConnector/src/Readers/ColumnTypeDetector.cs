using System;
using System.Globalization;

namespace SharePointConnector
{
	/// <summary>
	/// Detects the type of each column from the values sampled: bool, int, long, double, datetime
	/// or string (a column whose values disagree is a string; int widens to long and double). Every
	/// value sampled counts (the callers bound the sample: RowScanDepth).
	/// </summary>
	internal class ColumnTypeDetector
	{
		private readonly ParserConfig config;

		private readonly StringMap<string, ColumnDescriptor> columns = new StringMap<string, ColumnDescriptor>(StringComparer.OrdinalIgnoreCase);

		private readonly StringList<string> names = new StringList<string>();

		public ColumnTypeDetector()
			: this(ParserConfig.U())
		{
		}

		public ColumnTypeDetector(ParserConfig config)
		{
			this.config = config ?? ParserConfig.U();
		}

		private ColumnDescriptor Column(string name)
		{
			ColumnDescriptor column;
			if (!columns.TryGetValue(name, out column))
			{
				column = new ColumnDescriptor(name);
				columns.Wu(name, column);
				names.Add(name);
			}
			return column;
		}

		/// <summary>Counts the value for the column and returns the column's type so far.</summary>
		public string M(string name, string value)
		{
			ColumnDescriptor column = Column(name);
			if (string.IsNullOrEmpty(value))
			{
				return column.X();
			}
			column.Length = Math.Max(column.Length, value.Length);
			column.D(Merge(column.Type, TypeOf(value)));
			return column.X();
		}

		/// <summary>The column's type; "string" when none was detected.</summary>
		public string M(string name)
		{
			ColumnDescriptor column;
			return columns.TryGetValue(name, out column) ? column.X() : "string";
		}

		/// <summary>Sets the column's type.</summary>
		public void O(string name, string type)
		{
			Column(name).D(type);
		}

		/// <summary>The longest value seen in the column.</summary>
		public int U(string name)
		{
			ColumnDescriptor column;
			return columns.TryGetValue(name, out column) ? column.Length : 0;
		}

		/// <summary>The columns by name.</summary>
		public StringMap<string, ColumnDescriptor> X()
		{
			return columns;
		}

		/// <summary>The column names in the order first seen.</summary>
		public StringList<string> y()
		{
			return names;
		}

		private string TypeOf(string value)
		{
			string v = value.Trim();
			int i;
			long l;
			double d;
			DateTime t;
			if (v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("false", StringComparison.OrdinalIgnoreCase))
			{
				return "bool";
			}
			if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			{
				return "int";
			}
			if (long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return "long";
			}
			if (config.P && v.EndsWith("%") && double.TryParse(v.TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return "double";
			}
			if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return "double";
			}
			if (config.atc != null && config.atc.Length > 0)
			{
				if (DateTime.TryParseExact(v, config.atc, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
				{
					return "datetime";
				}
			}
			else if ((v.IndexOf('-') > 0 || v.IndexOf(':') > 0) && DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out t))
			{
				return "datetime";
			}
			return "string";
		}

		private static string Merge(string current, string found)
		{
			if (current == null || current == found)
			{
				return found;
			}
			if ((current == "int" || current == "long" || current == "double") && (found == "int" || found == "long" || found == "double"))
			{
				return current == "double" || found == "double" ? "double" : "long";
			}
			return "string";
		}
	}
}

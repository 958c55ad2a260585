/*
 * Builds a column-name index from the first row it sees and attaches that index to every row as
 * its key index. The first call, made while columnIndex.D() is 0, treats the row as the header.
 * Each cell becomes a name, lowercased unless transform:respectcase is set, and repeated names get
 * a numeric suffix. Later calls mark their rows as data, so only the header row reports itself as
 * buffered and emitting. CanContinue follows the header input. When transform:pushdummy is set and
 * no data row ever arrived, FinishOutput fills the output item with one placeholder value per
 * indexed column.
 */
using System;
using System.Collections;
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;
using System.Collections.Generic;

namespace SharePointConnector
{
	internal class HeaderRowTransform : RowTransformBase
	{
		/// <summary>
		/// When set, rows with more values than indexed names get extra columns named by
		/// GetHeaderName.
		/// </summary>
		protected internal bool RowsPending;

		private bool hasHeader;

		private bool pushDummy;

		private bool isHeaderRow;

		/// <summary>
		/// Holds the final, deduplicated name-to-position entries that every row receives.
		/// </summary>
		private HeaderMap columnIndex;

		/// <summary>
		/// Counts how often each lowercased name has been seen; these counts produce the numeric
		/// suffixes.
		/// </summary>
		private HeaderMap nameCounts;

		private bool respectCase;

		public override void Initialize(RSSBus.RSBContext context)
		{
			hasHeader = StringUtil.ToBool(context.GetInput("header"), false);
			pushDummy = StringUtil.ToBool(context.GetInput("transform:pushdummy"), false);
			columnIndex = new HeaderMap();
			nameCounts = new HeaderMap();
			this.RowsPending = false;
			respectCase = StringUtil.ToBool(context.GetInput("transform:respectcase"), false);
		}

		public override void ProcessRow(RSSBus.RSBItem row)
		{
			int position;
			bool flag = columnIndex.D() == 0;
			System.Collections.IEnumerator values;
			object value;
			System.Collections.IEnumerator names;
			int index;
			System.IDisposable disposable;
			if (flag)
			{
				isHeaderRow = true;
				position = 0;
				// rows@next takes position 0, so the header cells start at position 1.
				columnIndex.D("rows@next", position++);
				values = row.GetValues().GetEnumerator();
				try
				{
					while (values.MoveNext())
					{
						value = values.Current;
						flag = value == null ||
							!(value is string);
						if (!flag)
						{
							value = StringUtil.Bu(StringUtil.Bz((string)value));
						}
						// Null or empty cells take their name from GetPlaceholderName, which gives
						// "" unless a subclass overrides it.
						flag = value == null ||
							value is string &&
							((string)value).Length == 0;
						if (flag)
						{
							this.AddColumn(this.GetPlaceholderName(position), position++);
						}
						else
						{
							// A cell holding an ItemList adds one column per element, each at the
							// next position.
							flag = !(value is ItemList);
							if (!flag)
							{
								names = ((ItemList)value).GetEnumerator();
								try
								{
									while (names.MoveNext())
									{
										this.AddColumn((string)names.Current, position++);
									}
								}
								finally
								{
									disposable = (object)names as System.IDisposable;
									flag = disposable == null;
									if (!flag)
									{
										disposable.Dispose();
									}
								}
							}
							else
							{
								this.AddColumn((string)value, position++);
							}
						}
					}
				}
				finally
				{
					disposable = (object)values as System.IDisposable;
					flag = disposable == null;
					if (!flag)
					{
						disposable.Dispose();
					}
				}
			}
			else
			{
				isHeaderRow = false;
				// Any data row cancels the dummy push, because real data has arrived.
				pushDummy = false;
			}

			// Columns beyond the indexed count are added only when RowsPending is set; their names
			// come from GetHeaderName at their own positions.
			flag = columnIndex.D() >= row.GetValues().Count ||
				!this.RowsPending;
			if (!flag)
			{
				for (index = columnIndex.D(); index < row.GetValues().Count; index++)
				{
					this.AddColumn(this.GetHeaderName(index), index);
				}
			}

			// Header and data rows all receive the same columnIndex object, so later steps can
			// look up values by header name.
			row.SetKeyIndex(columnIndex);
		}

		protected internal virtual string GetHeaderName(int index)
		{
			return null;
		}

		private void AddColumn(string name, int position)
		{
			int count;
			string uniqueName;
			bool flag = respectCase;
			if (!flag)
			{
				// The duplicate check always uses lowercased names. So with respectcase on, "Id"
				// and "ID" still collide: the second is stored as "ID1".
				name = name.ToLower();
			}

			flag = !nameCounts.ContainsKey(name.ToLower());
			if (!flag)
			{
				count = (int)nameCounts.w(name.ToLower());
				uniqueName = this.MakeUniqueName(name, count);
				columnIndex.D(uniqueName, position);
				nameCounts.D(name.ToLower(), count + 1);
				nameCounts.D(uniqueName.ToLower(), count + 1);
			}
			else
			{
				columnIndex.D(name, position);
				nameCounts.D(name.ToLower(), 1);
			}
		}

		private string MakeUniqueName(string name, int count)
		{
			// Trace: the headers "Name", "name", "name" become "name", "name1" and "name2". A
			// later header "name1" already has a count of 2, so it becomes "name12".
			return string.Concat(name, count);
		}

		protected internal virtual string GetPlaceholderName(int index)
		{
			return "";
		}

		public override bool CanContinue()
		{
			// Processing continues only when the header input was true.
			return hasHeader;
		}

		public override bool BuffersRows()
		{
			return isHeaderRow;
		}

		public override bool EmitsRows()
		{
			return isHeaderRow;
		}

		public override void FinishOutput(RSSBus.RSBContext context)
		{
			ItemList values;
			int index;
			// The values are one "a" per columnIndex entry, including rows@next.
			bool skip = !pushDummy;
			if (!skip)
			{
				values = new ItemList();
				for (index = 0; index < columnIndex.Count; index++)
				{
					values.Add("a");
				}

				context.GetOutputItem().SetValues(values);
			}
		}
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The rows an iterating read has fetched and not yet handed out (s), kept in the request's
	/// state store between pages.
	/// </summary>
	internal class IteratorState {
		public RowCursor s;

		/// <summary>
		/// Rows handed out in order (a page reader of one page): Ut says whether one is left, Uo
		/// pushes the next one to a request. UU (time-out, seconds), Ur (buffer size) and UD (reader threads) record how the
		/// rows are fetched.
		/// </summary>
		internal sealed class RowCursor : IPageReader {
			private readonly DataRow2[] rows;
			private int position;
			private int timeout;
			private int bufferSize;
			private int threads;

			public RowCursor(DataRow2[] rows) {
				this.rows = rows ?? new DataRow2[0];
			}

			public bool Ut() {
				return position < rows.Length;
			}

			public void Uo(IRequestContext request) {
				DataRow2 row = rows[position++];
				foreach (string name in row.DC()) {
					request.gl(name, row.Dz(name));
				}
				request.Dj();
			}

			public bool HasNext() { return Ut(); }
			public string GetNextKey() { return null; }
			public Exception GetLastError() { return null; }
			public ColumnGroup GetMetadata() { return new ColumnGroup(); }
			public void Reset() { position = rows.Length; }

			/// <summary>The rows not handed out yet, as one page.</summary>
			public ItemList<DataRow2> FetchPage() {
				ItemList<DataRow2> page = new ItemList<DataRow2>();
				while (position < rows.Length) {
					page.Add(rows[position++]);
				}
				return page;
			}

			public ItemList<DataRow2> FetchAllRows() { return FetchPage(); }

			public void UU(int seconds) { timeout = seconds; }
			public void Ur(int size) { bufferSize = size; }
			public void UD(int count) { threads = count; }
		}
	}
}

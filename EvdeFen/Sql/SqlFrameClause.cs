/*
 * Immutable holder for a window frame's type and its start and end bounds, all fixed at
 * construction.
 */
namespace EvdeFen.Sql {
	public sealed class SqlFrameClause {
		readonly WinFrameType _Win_frameType;
		readonly WinFrameOption _start, _end;

		public SqlFrameClause(WinFrameType winFrameType, WinFrameOption start, WinFrameOption end) {
			this._Win_frameType = winFrameType;
			this._start = start;
			this._end = end;
		}

		public WinFrameOption GetStartOption() {
			return this._start;
		}
		
		public WinFrameOption GetEndOption() {
			return this._end;
		}

		/// <summary>
		/// Hides object.GetType and returns the frame type instead.
		/// </summary>
		public WinFrameType GetType() {
			return this._Win_frameType;
		}
	}
}

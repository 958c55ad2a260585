using System;

namespace dcp210L {
	/// <summary>
	/// Date values of the database file.
	/// </summary>
	internal static class DateValues {
		/// <summary>A stored date that may hold no date.</summary>
		internal sealed class jc {
			private readonly DateTime? value;

			internal jc(DateTime? value) {
				this.value = value;
			}

			public DateTime? h() {
				return value;
			}
		}
	}
}

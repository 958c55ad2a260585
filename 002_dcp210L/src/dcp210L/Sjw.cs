using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// A relationship: columns of one table (em, ek) that refer to columns of another (ee, ea).
	/// </summary>
	internal sealed class Sjw {
		private readonly StoredRelationship relationship;
		private readonly SjP from;
		private readonly SjP to;

		internal Sjw(StoredRelationship relationship, SjP from, SjP to) {
			this.relationship = relationship;
			this.from = from;
			this.to = to;
		}

		/// <summary>Whether one side of the relationship is missing (a deleted table).</summary>
		public bool eD() {
			return from == null;
		}

		public bool ex() {
			return to == null;
		}

		public SjP em() {
			return from;
		}

		public SjP ee() {
			return to;
		}

		public RtR<SOP> ek() {
			return Columns(from, relationship.FromColumns);
		}

		public RtR<SOP> ea() {
			return Columns(to, relationship.ToColumns);
		}

		private static RtR<SOP> Columns(SjP table, System.Collections.Generic.List<string> names) {
			RtR<SOP> columns = new RtR<SOP>();
			foreach (string name in names) {
				columns.Add(table.ku(name));
			}
			return columns;
		}
	}
}

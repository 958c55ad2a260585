using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeFen.Http {
	/// <summary>
	/// A byte buffer: G sets its contents, f appends another buffer, c is the length, j the bytes
	/// and q the text (UTF-8).
	/// </summary>
	internal class Bn {
		private readonly List<byte> bytes = new List<byte>();

		public void G(byte[] data) {
			bytes.Clear();
			if (data != null) {
				bytes.AddRange(data);
			}
		}

		public void f(Bn other) {
			bytes.AddRange(other.bytes);
		}

		public int c() {
			return bytes.Count;
		}

		public byte[] j() {
			return bytes.ToArray();
		}

		public string q() {
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}

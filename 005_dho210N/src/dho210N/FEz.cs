using EvdeFen.Sql;
using dho210N;
using dho210N.Properties;
using System.Dynamic;

namespace dho210N {
	internal class FEz {
		/// <summary>
		/// Reading opens the file with FEK, which fails when the file is missing; writing uses FEQ
		/// in append mode, which creates the file when absent.
		/// </summary>
		public static FEH X(string path, bool write) {
			FEH stream;
			if (!write) {
				FEH reader = new FEK(path);
				stream = reader;
			} else {
				stream = new FEQ(path);
			}

			FEH result = stream;
			return result;
		}
	}
}

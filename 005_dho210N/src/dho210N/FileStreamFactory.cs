using EvdeFen.Sql;
using dho210N;
using dho210N.Properties;
using System.Dynamic;

namespace dho210N {
	internal class FileStreamFactory {
		/// <summary>
		/// Reading opens the file with FileReadStream, which fails when the file is missing; writing uses FileWriteStream
		/// in append mode, which creates the file when absent.
		/// </summary>
		public static DataStreamBase X(string path, bool write) {
			DataStreamBase stream;
			if (!write) {
				DataStreamBase reader = new FileReadStream(path);
				stream = reader;
			} else {
				stream = new FileWriteStream(path);
			}

			return stream;
		}
	}
}

/*
 * Performs the GET shared by the download operations. Subclasses fill Url2 and optionally
 * FileName, then call Download, which fetches the bytes, may take the file name from the response,
 * and writes the file under FileLocation before reporting Success.
 */
using EvdeFen.Sql;
using EvdeFen;

namespace DevOpsConnector {
	// Downloads a file from the service and stores it in the given location
	internal class FileDownloadCommand : AzureDevOpsCommand {
		public virtual void Download(IRequestContext context) {
			var fileLocation = context.DD("FileLocation");
			var connection = new HttpRequest(Settings);
			connection.Gh(this.Url2.ToString());
			var request = new HttpBody(connection);
			byte[] content = new HttpExecutor().n(request, "GET");
			// When the response carries an attachment content-disposition with a value after '=',
			// the first name found there replaces any FileName set by the subclass.
			var disposition = StringUtil.Tv(request.B().T("content-disposition"));
			if (!StringUtil.QL(disposition) && StringUtil.oS(disposition, "attachment", true)) {
				var parts = StringUtil.ye(disposition, "=");
				if (parts.Length > 1) {
					var names = StringUtil.ye(StringUtil.om(parts[1], "\"", ""), ";");
					FileName = names[0];
				}
			}
			// A trailing slash or backslash is kept as it is; otherwise a backslash is appended,
			// so c:\out becomes c:\out\.
			char last = fileLocation[fileLocation.Length - 1];
			var folder = last == '\\' || last == '/' ? fileLocation : fileLocation + "\\";
			var path = folder + GetLocalFileName(folder, FileName);
			LocalFiles.Write(context, content, path, 2);
			context.gl("Status", "Success");
			context.Dj();
		}

		// Keeps only the name part of the file name and makes sure it resolves inside the folder
		private static string GetLocalFileName(string folder, string fileName) {
			// Example: folder c:\out\ with name ..\x.txt keeps x.txt and passes. A name of ..
			// resolves to c:\, which is no longer than the folder, so it is rejected.
			var name = System.IO.Path.GetFileName(fileName);
			var baseFull = System.IO.Path.GetFullPath(folder);
			var full = System.IO.Path.GetFullPath(folder + name);
			if (string.IsNullOrEmpty(name) || full.Length <= baseFull.Length || !full.StartsWith(baseFull, System.StringComparison.OrdinalIgnoreCase)) {
				throw new DataAccessException("400", "Invalid file name: " + fileName);
			}
			return name;
		}

		public SqlTextBuilder Url2 = new SqlTextBuilder();
		public string Accept = "*/*";
		public string FileName = "";
	}
}

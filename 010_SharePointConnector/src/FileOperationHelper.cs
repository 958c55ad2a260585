using System;
using System.IO;
using System.Text;

//.RSB Import
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Helper class that provides a common access pool for file operations.
    /// </summary>
    internal sealed class FileOperationHelper
    {
        public static string GetMessage(Exception e)
        {
            return e.Message;
        }

        public static string GetTimestamp()
        {
            return DateTimeValue.Now().Format("s");
        }

        /// <summary>
        /// The RSBException carries a null code.
        /// </summary>
        public static void ThrowError(string message)
        {
            throw new RSBException(null, message);
        }

        /// <summary>
        /// An RSBException is rethrown as is so its own message survives; any other exception is
        /// replaced by the given message.
        /// </summary>
        public static void ThrowOperationError(Exception e, string message)
        {
            if (e is RSBException)
            {
                throw (RSBException)e;
            }
            throw new RSBException(null, message);
        }

		/// <summary>
		/// Round-trips the string through the encoding. With "utf-8" the text is unchanged, except
		/// that unpaired surrogates become U+FFFD through the default replacement fallback.
		/// </summary>
		public static string Reencode(string sData, string encoding)
		{
			Encoding enc = Encoding.GetEncoding(encoding);
			byte[] data = enc.GetBytes(sData);
			string dest = FileOperationHelper.DecodeBytes(data, encoding);
			return dest;
		}

		public static string DecodeBytes(byte[] data, string encoding)
		{
			Encoding destEnc = Encoding.GetEncoding(encoding);
			string dest = destEnc.GetString(data);
			return dest;
		}
    }

    /// <summary>
    /// Creates/zero out a file.
    /// </summary>
    /// <remarks>
    ///		Creates or wipes out (zeroes) a file on the file system, by default in text mode.
    /// </remarks>
    /// <example>
    ///		<file op='zero' file='../samples/empty.txt'/>
    /// </example>
    /// <seealso cref="FileCreateOperation"/>
    internal class FileCreateOperation : RSBOperation
    {
		internal static char[] InvalidFileNameChars;

		private bool force = false;

        /// <summary>
        /// Returns the service information.
        /// </summary>
        /// <returns>An xml string.</returns>
        public string Info()
        {
			return @"<rsb:info desc='Creates a text file, and optionally writes to it.'><ns prefix='file' name='http://www.rssbus.com/ns?FileOps/2.0'/><input name=force desc='If force is set to true, the operation will create missing directories.' values='true,false' def='true'/><input name=file desc='The name of the file to be created.' required=true/><input name=data desc='The data to be written in the file.' default=''/><input name=mode desc='The mode of writing.' values='truncate,append' default='truncate'/><input name=encoding desc='The encoding of the file.' default='UTF-8' /><output name=file desc='The full path of the file created.'/><output name=cdate desc='The creation date of the file.'/></rsb:info>";
        }

        /// <summary>
        /// Starts the operation execution.
        /// </summary>
        /// <param name="context">The context of the current operation execution</param>
        public void Exec(RSBContext context)
        {
			//Determine the destination file name.
			string destPath;
			try
			{ 
				destPath = FileOperationHelper.Reencode(context.MapPath(context.GetInput("file")), "utf-8");
			}
			catch (Exception e)
			{
				throw new RSBException("file:create", FileOperationHelper.GetMessage(e));
			}

			//Pull out the RSS helper.
			RSBFileService service = (FileServiceAdapter)context.GetService("file.service");
			string fileName;

			try
			{
				fileName = service.GetFileName(destPath);
			}
			catch (IOException ioe)
			{
				throw new RSBException("file:create", FileOperationHelper.GetMessage(ioe));
			}

			force = RSBUtils.GetAsBool(context.GetInput("force"));

			// Rejects an empty name or "." before any input is read or any file is opened.
			if (fileName == null || fileName.Equals("") || fileName.Equals("."))
			{
				FileOperationHelper.ThrowError("The file name specified \"" + fileName + "\" is not a valid file name.");
			}

			string data = context.GetInput("data");
			string mode = context.GetInput("mode");
			string encoding = context.GetInput("encoding").ToUpper();

			if (mode == null)
			{
				mode = "";
			}

			bool truncate = false;
			if (mode.Equals("truncate"))
			{
				truncate = true;
			}
			// Any mode other than "truncate" or "append" opens with plain "w" and truncate false.
			bool isAppend = mode.Equals("append") ? true : false;

			string openMode = "w";
			if (isAppend)
			{
				openMode += "+";
			} 
			if( force )
			{
				openMode += "f";
			}

			try
			{
				// The bytes are built before the file is opened, so an unknown encoding throws
				// ArgumentException first; the IOException handler does not catch it.
				byte[] dataBytes = Encoding.GetEncoding(encoding).GetBytes(data);   //converting to bytes using the specified encoding

				// Open file (open a stream)
				BodyStream _stream = (BodyStream)service.OpenWrite(destPath, openMode, truncate);

				// Write data to the file
				_stream.Write(dataBytes);

				// Close the file
				_stream.Close();

			}
			catch (IOException ioe)
			{
				string s = FileOperationHelper.GetMessage(ioe);
				FileOperationHelper.ThrowError("Unable to write data to \"" + destPath + "\". Error: " + s + ".");
			}

			//Output destination file path, the time it was created.
			context.SetOutput("file", destPath);
			// cdate is the time this step ran, not a date read from the file.
			context.SetOutput("cdate", FileOperationHelper.GetTimestamp());

			//Push the result row.
			context.PushItem("File creation.", "File \"" + destPath + "\" was created on " + FileOperationHelper.GetTimestamp() + ".");
        }
    }

    /// <summary>
    /// Deletes files/directories from the file system.
    /// </summary>
    /// <remarks>
    ///		Deletes the file or directory with the given path. It will throw an exception if the
    ///		the file or directory cannot be found or when an I/O error occures during the delete.
    /// </remarks>
    /// <example>
    ///		<file op='delete' file='../samples/empty.txt'/>
    /// </example>
    /// <seealso cref="FileDeleteOperation"/>
    internal class FileDeleteOperation : RSBOperation
    {
        internal RSBContext context;

        /// <summary>
        /// Returns the service information.
        /// </summary>
        /// <returns>An xml string.</returns>
        public string Info()
        {
			return @"<rsb:info desc='Deletes a file or directory.'><ns prefix='file' name='http://www.rssbus.com/ns?FileOps/2.0'/><input name=file desc='The name of the file or directory to be deleted.' required=true/><output name=file desc='The name of the file or directory that got deleted.'/></rsb:info>";
        }

        /// <summary>
        /// Starts the operation execution.
        /// </summary>
        /// <param name="context">The context of the current operation execution</param>
        public void Exec(RSBContext context)
        {
			this.context = context;

			//Pull out the RSS helper.
			FileService service = (FileServiceAdapter)context.GetService("file.service");

			//Determine the file name to delete.
			string fileName;
			try
			{
				fileName = FileOperationHelper.Reencode(context.MapPath(context.GetInput("file")), "utf-8");
			}
			catch (Exception e)
			{
				throw new RSBException("file:delete", FileOperationHelper.GetMessage(e));
			}

			string path = "";
			try
			{
				// ThrowError raises an RSBException, which the IOException handler below lets pass
				// unchanged.
				if (!service.FileExists(fileName, ""))
				{
					FileOperationHelper.ThrowError("The specified file or directory \"" + fileName + "\" could not be found.");
				};

				//determine file type
				path = service.GetFileType(fileName, "");

			}
			catch (IOException ioe)
			{
				throw new RSBException("file:delete", FileOperationHelper.GetMessage(ioe));
			}

			// A type other than "file" or "dir" deletes nothing and sets no output.
			if (path.Equals("file"))
			{
				try
				{
					service.DeleteFile(fileName, "");
					context.SetOutput("file", fileName);
					context.PushItem("File delete.", "Deleted file \"" + fileName + "\".");
				}
				catch (IOException ioe)
				{
					FileOperationHelper.ThrowError("The specified file \"" + fileName + "\" could not be deleted.");
				}
			}
			else
			{
				// The contents are removed first so the directory itself can then be deleted.
				if (path.Equals("dir"))
				{
					//Delete the contents of the directory recursively
					RecursiveDelete(fileName);

					try
					{

						service.DeleteFile(fileName, "");
						context.SetOutput("file", fileName);
						context.PushItem("Directory delete", "Deleted directory \"" + fileName + "\".");

					}
					catch (IOException ioe)
					{
						FileOperationHelper.ThrowError("The specified directory \"" + fileName + "\" could not be deleted.");
					}
				}
			}
        }

        /// <summary>
        /// Order: files first, then recursion into each subdirectory, then a fresh listing of
        /// subdirectories, which are empty by then, for deletion.
        /// </summary>
        private void RecursiveDelete(string path)
        {

            FileService service = (FileServiceAdapter)context.GetService("file.service");
            try
            {   //delete all the files
                FileEntry[] entries = service.Entries(path, "*", "file");
                DeleteRecord(entries);

                //now recurse for all the directories...
                FileEntry[] dirEntries = service.Entries(path, "*", "dir");
                for (int i = 0; i < dirEntries.Length; i++)
                {
                    RecursiveDelete(dirEntries[i].path);
                }
                //...then delete those directories too.
                DeleteRecord(service.Entries(path, "*", "dir"));
            }
            catch (IOException ioe)
            {
                throw new RSBException("file:delete", FileOperationHelper.GetMessage(ioe));
            }
        }

        private void DeleteRecord(FileEntry[] entryArray)
        {
            FileService service = (FileServiceAdapter)context.GetService("file.service");
            for (int i = 0; i < entryArray.Length; i++)
            {
                FileEntry entry = entryArray[i];
                // isDir only changes the message text; files and directories are deleted by the
                // same call.
                bool isDir = entry.type.Equals("dir") ? true : false;
                try
                {   //no need for monkey business here since the service knows if it's a file or directory.
                    service.DeleteFile(entry.path, "");
                    context.SetOutput("file", entry.path);
                    context.PushItem(entry.path, "Deleted " + (isDir ? "directory " : "file \"") + entry.path + "\".");
                }
                catch (IOException ioe)
                {
                    FileOperationHelper.ThrowError("The specified directory \"" + entry.path + "\" could not be deleted.");
                }
            }
        }
    }
}

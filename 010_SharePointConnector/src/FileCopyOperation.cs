using System;

//.RSB Import
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Copies a file or directory to the path specified.
	/// </summary>
	/// <source serviceprefix="file" serviceservice="Copy" servicetype="Command"/>
	/// <remarks>
	///		If the recurse option is set to true, it will copy all sub folders. In this case
	///		you need to give a directory name, and the mask has to be '*'. If copying a single
	///		file use the file name as the source.
	/// </remarks>
	/// <example>
	///		<file op='copy' source='_samples/file.txt' destination='_samples/file2.txt'/>
	/// </example>
	/// <seealso cref="FileCopyOperation"/>
    internal class FileCopyOperation : RSBOperation
	{
		/// <summary>
		/// Filled in by Exec on each run, and read by copyFile and copyDirectory.
		/// </summary>
		internal string sourcePath = null;
		internal string mask = null;
		internal bool sourceIsFile = false;
		internal bool overwrite = false;
		internal bool recurse = false;
		internal RSBContext context = null;
		internal FileService fileService = null;

		/// <summary>
		/// Returns the service information.
		/// </summary>
		/// <returns>An xml string.</returns>
		public string Info()
		{
			return @"<rsb:info desc='Copies a file or directory to the path specified.'><ns prefix='file' name='http://www.rssbus.com/ns?FileOps/2.0'/><input name=force desc='If force is set to true, the operation will create missing directories.' values='true,false' def='true'/><input name=source desc='The name of the file to be copied.' required=true/><input name=destination desc='The name of the file after copying.' required=true/><input name=mask desc='The pattern that will be used to select the entries to be copied.' default='*'/><input name=recurse desc='Recursively copy files and directories. In this case the destination is assumed to be a directory.' values='false,true' defaul='false'/><output name=source desc='The full path of the source file.'/><output name=destination desc='The full path of the destination file.'/></rsb:info>";
		}

		/// <summary>
		/// Starts the operation execution.
		/// </summary>
		/// <param name="context">The context of the current operation execution</param>
		public void Exec(RSBContext context)
		{
			this.context = context;
			sourceIsFile = false;

			// The force input serves as both "create missing directories" and "overwrite existing
			// files".
			overwrite = RSBUtils.GetAsBool(context.GetInput("force"));
			recurse = RSBUtils.GetAsBool(context.GetInput("recurse"));

			string source;
			string destination;
			try
			{  // Create a well-formed source, destination
				source = FileOperationHelper.Reencode(context.MapPath(context.GetInput("source")), "utf-8");
				destination = FileOperationHelper.Reencode(context.MapPath(context.GetInput("destination")), "utf-8");
			}
			catch (Exception e)
			{
				throw new RSBException("file:copy", FileOperationHelper.GetMessage(e));
			}

			mask = context.GetInput("mask");

			//Get the RSB file service context helper.
			FileService service = (FileServiceAdapter)context.GetService("file.service");
			fileService = service;

			// This is exact string equality after mapping, so two spellings of the same path are
			// not caught.
			if (source.Equals(destination))
			{
				FileOperationHelper.ThrowError("The source path must be different from the destination.");
			}

			// Check if source is a mask (has an * or ?), if not, it's a file or dir
			if (source.IndexOf("*") != -1 || source.IndexOf("?") != -1)
			{	// We have a mask and need to validate that it's different than the one in the attribute!
				// A wildcard source supplies its own mask; a separate mask input is allowed only
				// when absent or "*".
				if (mask != null && !mask.Equals("*"))
				{
					FileOperationHelper.ThrowError("Mask cannot be repeated both as part of the source path and as an input attribute.");
				};

				this.sourcePath = source;
				string sourceCopy = this.sourcePath;
				int indexOfSlash = sourceCopy.LastIndexOf(PathSeparators.GetSeparator());
				if (indexOfSlash != -1)
				{
					this.sourcePath = StringSlicer.Substring(sourceCopy, 0, indexOfSlash);
				};

				try
				{
					mask = service.GetFileName(source);
				}
				catch (System.IO.IOException ioe)
				{
					throw new RSBException("file:copy", "Could not get source mask");
				}

			}
			else
			{
				this.sourcePath = source;
				try
				{
					// A path that exists but whose type is not "file" is treated as a directory.
					if (service.FileExists(this.sourcePath, ""))
					{
						if (service.GetFileType(this.sourcePath, "").Equals("file"))
						{
							sourceIsFile = true;
						}
					}
					else
					{
						// Thrown only to reach the shared not-found message in the catch below.
						throw new System.IO.IOException();
					};

				}
				catch (System.IO.IOException ioe)
				{
					FileOperationHelper.ThrowError("The source \"" + this.sourcePath + "\" specified in file copy does not exist.");
				}
			}
			if (sourceIsFile)
			{
				// For a single file, the parent of the destination must exist, or is created when
				// force is set.
				string destCopy = destination;
				int indexOfSlash2 = destCopy.LastIndexOf(PathSeparators.GetSeparator());
				if (indexOfSlash2 != -1)
				{
					destCopy = StringSlicer.Substring(destCopy, 0, indexOfSlash2);
				};

				try
				{
					if (!service.FileExists(destCopy, ""))
					{
						if (this.overwrite)
						{
							service.CreateDir(destCopy, "f");
						}
						else
						{
							FileOperationHelper.ThrowError("The destination directory \"" + destCopy + "\" does not exist.");
						};
					};

					copyFile(this.sourcePath, destination);

				}
				catch (System.IO.IOException ioe)
				{
					FileOperationHelper.ThrowOperationError(ioe, "Unable to copy file \"" + this.sourcePath + "\" to \"" + destination + "\". Error: " + FileOperationHelper.GetMessage(ioe) + ".");
				}
			}
			else
			{
				try
				{
					// Refuses to copy a mask or directory onto an existing file.
					if (service.GetFileType(destination, "").Equals("file") && service.FileExists(destination, ""))
					{
						FileOperationHelper.ThrowError("The source specfied can be one or more files which cannot be copied to a single file.");
					}
					//create destination if it doesn't already exist
					if (!service.FileExists(destination, ""))
					{
						if (this.overwrite)
						{
							service.CreateDir(destination, "f");
						}
						else
						{
							FileOperationHelper.ThrowError("The destination directory \"" + destination + "\" does not exist.");
						};
					};

					copyDirectory(this.sourcePath, destination);
				}
				catch (System.IO.IOException ioe)
				{
					FileOperationHelper.ThrowOperationError(ioe, "Unable to copy directory \"" + this.sourcePath + "\" to \"" + destination + "\". Error: " + FileOperationHelper.GetMessage(ioe) + ".");
				}
			}
		}

		private void copyFile(string source, string dest)
		{
			// An existing destination file is replaced only when force is set; otherwise the
			// IOException becomes the copy error in Exec.
			if (fileService.FileExists(dest, "") && fileService.GetFileType(dest, "").Equals("file") && !overwrite)
			{
				throw new System.IO.IOException("Cannot overwrite existing file " + dest);
			};

			fileService.CopyFile(source, dest, "f");
			context.SetOutput("source", source);
			context.SetOutput("destination", dest);
			context.PushItem(source, "File \"" + source + "\" was copied to \"" + dest + "\" on " + FileOperationHelper.GetTimestamp() + ".");
		}

		private void copyDirectory(string source, string destination)
		{

			// All entries are listed. The mask filters files only; subdirectories are always
			// created, but only descended into when recurse is set.
			FileEntry[] entries = fileService.Entries(source, "*", "all");
			int i = 0;
			while (i < entries.Length)
			{
				FileEntry entry = entries[i];
				string dest = PathBuilder2.Combine(destination, entry.name);
				if (entry.type.Equals("dir"))
				{
					if (!fileService.FileExists(dest, ""))
					{
						fileService.CreateDir(dest, "f");
						context.SetOutput("source", entry.path);
						context.SetOutput("destination", dest);
						context.PushItem(entry.path, "Directory \"" + entry.path + "\" was copied to \"" + dest + "\" on " + FileOperationHelper.GetTimestamp() + ".");
					};
					if (recurse)
					{
						copyDirectory(entry.path, dest);
					};

				}
				else
				{
					if (entry.type.Equals("file"))
					{
						if (mask == null || PathBuilder2.Matches(entry.name, this.mask))
						{
							copyFile(entry.path, dest);
						};

					};

				};
				i++;
			}
		}

	}
}

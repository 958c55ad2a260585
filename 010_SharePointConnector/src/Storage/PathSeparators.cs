using System;
using System.IO;

namespace SharePointConnector
{
	/// <summary>
	/// The local path separator, and a temporary file (M) the schema reader fills and later
	/// removes (r), usable where a file name is expected.
	/// </summary>
	internal class PathSeparators
	{
		private readonly string path;

		private PathSeparators(string path)
		{
			this.path = path;
		}

		/// <summary>The path it holds, where a file name is expected.</summary>
		public static implicit operator string(PathSeparators value)
		{
			return value == null ? null : value.path;
		}

		public override string ToString()
		{
			return path;
		}

		/// <summary>The local directory separator.</summary>
		public static char GetSeparator()
		{
			return Path.DirectorySeparatorChar;
		}

		public static string J()
		{
			return Path.DirectorySeparatorChar.ToString();
		}

		/// <summary>A new temporary file named prefix + a unique part + suffix.</summary>
		public static PathSeparators M(string prefix, string suffix)
		{
			return new PathSeparators(Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + suffix));
		}

		/// <summary>Removes the file.</summary>
		public void r()
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}

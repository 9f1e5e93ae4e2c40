using System;
using System.IO;
using System.Text;

namespace WelneNex.Utils
{
	/// <summary>
	/// Paths of project files relative to a project (or solution) folder, as stored in the
	/// reflector settings and used as names in the reflection zip.
	/// </summary>
	public sealed class RelativePath
	{
		private static readonly char[] s_Separators = new char[] { '\\', '/' };

		private RelativePath()
		{
		}

		/// <summary>
		/// The path of <paramref name="path"/> seen from the folder <paramref name="baseDirectory"/>,
		/// for example "C:\src\App\lib\a.cs" from "C:\src\App" gives "lib\a.cs" and "C:\src\App.sln"
		/// gives "..\App.sln". Folder names compare without regard to case, as on Windows. A path on
		/// another drive has no relative form and comes back full.
		/// </summary>
		public static string GetRelativePath(string path, string baseDirectory)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (baseDirectory == null)
				throw new ArgumentNullException("baseDirectory");

			string fullPath = Path.GetFullPath(path);
			string[] pathParts = fullPath.Split(s_Separators, StringSplitOptions.RemoveEmptyEntries);
			string[] baseParts = Path.GetFullPath(baseDirectory).Split(s_Separators, StringSplitOptions.RemoveEmptyEntries);

			int common = 0;
			while (common < pathParts.Length && common < baseParts.Length
				&& string.Compare(pathParts[common], baseParts[common], StringComparison.OrdinalIgnoreCase) == 0)
			{
				common++;
			}

			// Nothing in common, not even the drive (or the root on a rooted path with a drive).
			if (common == 0 && Path.IsPathRooted(fullPath) && Path.GetPathRoot(fullPath).Length > 1)
				return fullPath;

			StringBuilder relative = new StringBuilder();
			for (int up = common; up < baseParts.Length; up++)
			{
				relative.Append("..");
				relative.Append(Path.DirectorySeparatorChar);
			}
			for (int down = common; down < pathParts.Length; down++)
			{
				relative.Append(pathParts[down]);
				if (down < pathParts.Length - 1)
					relative.Append(Path.DirectorySeparatorChar);
			}

			// The folder itself: "." rather than an empty name.
			if (relative.Length == 0)
				return ".";

			// A trailing separator left by climbing out with nothing to go down into.
			if (relative[relative.Length - 1] == Path.DirectorySeparatorChar)
				relative.Length--;

			return relative.ToString();
		}
	}
}

// Stand-in for the suite framework's Sage.Configuration path services: path URLs resolved to folders
// on this machine, the accounting suite's folders, and drive/UNC helpers.
//
// URLs: specialpath://system.<Environment.SpecialFolder name>\rest resolves to that special folder
// plus rest (CommonApplicationData is /usr/share under Mono); tsPath://rest resolves to the accounting
// suite's folder CommonApplicationData\Sage\Accounting plus rest. Backslashes and slashes both separate
// folders; the result uses this system's separator. Anything else is a path already and comes back as is.
using System;
using System.IO;

namespace Sage.Configuration
{
	public sealed class PathRegistrar
	{
		private PathRegistrar()
		{
		}

		public static string ResolveUrl(string url)
		{
			const string special = "specialpath://system.";
			const string ts = "tspath://";
			if (url.StartsWith(special, StringComparison.OrdinalIgnoreCase))
			{
				string rest = url.Substring(special.Length);
				int end = rest.IndexOfAny(new char[] { '\\', '/' });
				string folderName = end < 0 ? rest : rest.Substring(0, end);
				Environment.SpecialFolder folder = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), folderName, true);
				return Join(Environment.GetFolderPath(folder), end < 0 ? string.Empty : rest.Substring(end + 1));
			}
			if (url.StartsWith(ts, StringComparison.OrdinalIgnoreCase))
			{
				return Join(Paths.AccountingRoot, url.Substring(ts.Length));
			}
			return url;
		}

		private static string Join(string root, string rest)
		{
			rest = rest.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
			return rest.Length == 0 ? root : Path.Combine(root, rest);
		}
	}

	/// <summary>
	/// The accounting suite's paths.
	/// </summary>
	public sealed class Paths
	{
		private Paths()
		{
		}

		internal static string AccountingRoot
		{
			get { return PathRegistrar.ResolveUrl(@"specialpath://system.CommonApplicationData\Sage\Accounting"); }
		}

		public static string ResolveUrl(string url)
		{
			return PathRegistrar.ResolveUrl(url);
		}

		public sealed class AccountingPaths
		{
			private AccountingPaths()
			{
			}

			/// <summary>
			/// The suite's help files: tsPath://Help.
			/// </summary>
			public static string HelpFolder
			{
				get { return PathRegistrar.ResolveUrl("tsPath://Help"); }
			}
		}
	}

	/// <summary>
	/// Drive and UNC helpers. There are no mapped or substituted drives here: a local path stays as it
	/// is and lies on this machine; a UNC path \\server\share\... names its server.
	/// </summary>
	public sealed class PathUtils
	{
		private PathUtils()
		{
		}

		public static string UNCPathFromMappedFolder(string path)
		{
			return path;
		}

		public static string ServerNameFromPath(string path)
		{
			if (path.StartsWith(@"\\") || path.StartsWith("//"))
			{
				string rest = path.Substring(2);
				int end = rest.IndexOfAny(new char[] { '\\', '/' });
				return end < 0 ? rest : rest.Substring(0, end);
			}
			return Environment.MachineName;
		}

		public static bool PathIsToNonSubstAndNonMappedDrive(string path)
		{
			return true;
		}
	}
}

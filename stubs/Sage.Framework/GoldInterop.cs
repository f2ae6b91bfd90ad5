// Stand-in for the suite's Sage.GoldInterop.tsxInstalledApps: the list of the suite's installed
// modules, read from InstalledApps.xml beside this assembly (<InstalledApps><App Abbreviation="AP"/>...).
// No file: no module is installed.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Sage.GoldInterop
{
	public class tsxInstalledApps
	{
		public const string FileName = "InstalledApps.xml";

		public class tsInstalledAppInfo
		{
			private string _abbreviation;

			internal tsInstalledAppInfo(string abbreviation)
			{
				_abbreviation = abbreviation;
			}

			public string Abbreviation
			{
				get { return _abbreviation; }
			}
		}

		public tsInstalledAppInfo[] GetApplicationInfo()
		{
			List<tsInstalledAppInfo> apps = new List<tsInstalledAppInfo>();
			string file = Path.Combine(Path.GetDirectoryName(typeof(tsxInstalledApps).Assembly.Location), FileName);
			if (File.Exists(file))
			{
				XmlDocument document = new XmlDocument();
				document.Load(file);
				foreach (XmlElement app in document.SelectNodes("/InstalledApps/App"))
					apps.Add(new tsInstalledAppInfo(app.GetAttribute("Abbreviation")));
			}
			return apps.ToArray();
		}
	}
}

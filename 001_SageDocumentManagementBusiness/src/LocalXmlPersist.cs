/*
 * The XML file store on this machine's DM server folders (ServerLocator). A save that names the write
 * time the caller last read refuses to overwrite a file written since (DmConcurrencyException).
 */
using System;
using System.IO;
using System.Text;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Data
{
	public class LocalXmlPersist : IXmlFilePersist
	{
		public LocalXmlPersist()
		{
		}

		public IXmlFileInfo GetXmlFileInfo(IXmlFileSpec spec)
		{
			string path = PathOf(spec);
			if (!File.Exists(path))
			{
				return new XmlFileInfo(false, null, DateTime.MinValue);
			}
			return new XmlFileInfo(true, File.ReadAllText(path), File.GetLastWriteTime(path));
		}

		public DateTime Save(IXmlFileSpec spec, DateTime lastWriteTime, string xml)
		{
			string path = PathOf(spec);
			if (File.Exists(path) && File.GetLastWriteTime(path) > lastWriteTime)
			{
				string msg = string.Format("{0} was changed by another user since it was read.", spec.FileName);
				throw new DmConcurrencyException(msg);
			}
			return Save(spec, xml);
		}

		public DateTime Save(IXmlFileSpec spec, string xml)
		{
			string path = PathOf(spec);
			File.WriteAllText(path, xml, Encoding.UTF8);
			return File.GetLastWriteTime(path);
		}

		public void Delete(IXmlFileSpec spec)
		{
			string path = PathOf(spec);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		private static string PathOf(IXmlFileSpec spec)
		{
			return ServerLocator.BuildLocalFilePath(spec.Category, spec.FileName);
		}
	}
}

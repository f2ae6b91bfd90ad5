/*
 * The DM server's file target. It answers:
 *  - CategoryList: for each <Category Name=".."/> of the message's extended XML, one success response
 *    whose return parameters are the names (the FileNameXPath value) of the category folder's files
 *    matching FileSpec, in that order; then one response with the names of the files that match
 *    FileSpec but hold no such name (invalid files).
 *  - CategoryContents: for each category, one success response whose return parameters are the valid
 *    files as XmlFileInfoConvert XML.
 *  - XmlFileInfo / XmlFileSave / XmlFileDelete (RemoteXmlPersist): one file named by Category and
 *    FileName. A save takes the XML as the message argument; with LastWriteTime (ticks) it refuses to
 *    overwrite a newer file and answers Conflict="true"; with PersistToDocuVault="true" the settings
 *    are also kept in the DocuVault (CypressSettingsXmlPersist) and marked DocuVaultConfigured.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using Sage.Messaging;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Data
{
	public class CategoryReaderTarget : IMessageTargetWithReturn
	{
		public const string CategoryListMsgId = "CategoryList";
		public const string CategoryContentsMsgId = "CategoryContents";
		public const string FileInfoMsgId = "XmlFileInfo";
		public const string FileSaveMsgId = "XmlFileSave";
		public const string FileDeleteMsgId = "XmlFileDelete";

		public const string CategoryParam = "Category";
		public const string FileNameParam = "FileName";
		public const string LastWriteTimeParam = "LastWriteTime";
		public const string PersistToDocuVaultParam = "PersistToDocuVault";
		public const string FileInfoParam = "XmlFileInfo";
		public const string ConflictParam = "Conflict";

		private const string FileSpecParam = "FileSpec";
		private const string FileNameXPathParam = "FileNameXPath";

		public CategoryReaderTarget()
		{
		}

		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			try
			{
				MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
				switch (reader.MessageId)
				{
					case CategoryListMsgId:
						return ReadCategories(reader, false);
					case CategoryContentsMsgId:
						return ReadCategories(reader, true);
					case FileInfoMsgId:
						return FileInfo(reader);
					case FileSaveMsgId:
						return SaveFile(reader, argument as string);
					case FileDeleteMsgId:
						new LocalXmlPersist().Delete(Spec(reader));
						return new SuccessResponse().Xml;
					default:
						throw new ArgumentException(string.Format("CategoryReaderTarget does not handle message {0}.", reader.MessageId));
				}
			}
			catch (Exception ex)
			{
				return new ErrorResponse("CategoryReaderTarget", ex).Xml;
			}
		}

		private static string ReadCategories(MessageTypeDescriptorReader reader, bool contents)
		{
			string fileSpec = reader[FileSpecParam] != null ? reader[FileSpecParam] : "*.xml";
			string nameXPath = reader[FileNameXPathParam];

			XmlDocument categories = new XmlDocument();
			categories.LoadXml("<Root>" + reader.ExtendedXml + "</Root>");

			MessageResponseCollection responses = new MessageResponseCollection();
			SuccessResponse invalid = new SuccessResponse("CategoryReaderTarget");
			foreach (XmlElement category in categories.SelectNodes("//Category"))
			{
				string categoryName = category.GetAttribute("Name");
				SuccessResponse response = new SuccessResponse("CategoryReaderTarget");
				string[] files = Directory.GetFiles(ServerLocator.BuildLocalFolderPath(categoryName), fileSpec);
				Array.Sort(files);
				foreach (string file in files)
				{
					string fileName = Path.GetFileName(file);
					XmlFileInfo info = (XmlFileInfo)new LocalXmlPersist().GetXmlFileInfo(new XmlFileSpec(categoryName, fileName));
					string name = NameOf(info.Xml, nameXPath);
					if (name == null)
					{
						invalid.ReturnParams.Add(new ReturnParam("Name", Path.GetFileNameWithoutExtension(fileName), "xsd:string"));
					}
					else if (contents)
					{
						response.ReturnParams.Add(new ReturnParam("XmlFileInfo", XmlFileInfoConvert.ToXml(fileName, info), "xsd:string"));
					}
					else
					{
						response.ReturnParams.Add(new ReturnParam("Name", name, "xsd:string"));
					}
				}
				responses.Add(response);
			}
			if (!contents)
			{
				responses.Add(invalid);
			}
			return responses.Xml;
		}

		/// <summary>
		/// The name the file gives itself at nameXPath, or null when it is no XML or has none.
		/// </summary>
		private static string NameOf(string xml, string nameXPath)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml);
				if (nameXPath == null || nameXPath.Length == 0)
				{
					return doc.DocumentElement.Name;
				}
				XmlNode node = doc.SelectSingleNode(nameXPath);
				return (node == null || node.InnerText.Length == 0) ? null : node.InnerText;
			}
			catch (XmlException)
			{
				return null;
			}
		}

		private static string FileInfo(MessageTypeDescriptorReader reader)
		{
			IXmlFileSpec spec = Spec(reader);
			IXmlFileInfo info = new LocalXmlPersist().GetXmlFileInfo(spec);
			SuccessResponse response = new SuccessResponse("CategoryReaderTarget");
			response.ReturnParams.Add(new ReturnParam(FileInfoParam, XmlFileInfoConvert.ToXml(spec.FileName, info), "xsd:string"));
			return response.Xml;
		}

		private static string SaveFile(MessageTypeDescriptorReader reader, string xml)
		{
			if (xml == null)
			{
				throw new ArgumentException("XmlFileSave carries the file's XML as its argument.");
			}
			IXmlFileSpec spec = Spec(reader);
			SuccessResponse response = new SuccessResponse("CategoryReaderTarget");
			DateTime written;
			if (reader[PersistToDocuVaultParam] == "true")
			{
				XmlDocument settings = new XmlDocument();
				settings.LoadXml(xml);
				XmlElement settingsNode = settings.SelectSingleNode("//Settings") as XmlElement;
				if (settingsNode != null)
				{
					settingsNode.SetAttribute("DocuVaultConfigured", "true");
				}
				CypressSettingsXmlPersist persist = new CypressSettingsXmlPersist();
				persist.DocuVaultName = ServerLocator.DefaultDocuVaultLocation;
				persist.PersistToDocuvault = "true";
				written = persist.Save(spec, settings.OuterXml);
			}
			else
			{
				try
				{
					string lastWriteTime = reader[LastWriteTimeParam];
					written = lastWriteTime == null
						? new LocalXmlPersist().Save(spec, xml)
						: new LocalXmlPersist().Save(spec, new DateTime(Int64.Parse(lastWriteTime, CultureInfo.InvariantCulture)), xml);
				}
				catch (DmConcurrencyException)
				{
					response.ReturnParams.Add(new ReturnParam(ConflictParam, "true", "xsd:string"));
					return response.Xml;
				}
			}
			response.ReturnParams.Add(new ReturnParam(LastWriteTimeParam, written.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:string"));
			return response.Xml;
		}

		private static IXmlFileSpec Spec(MessageTypeDescriptorReader reader)
		{
			string fileName = reader[FileNameParam];
			if (fileName == null || fileName.Length == 0 || fileName != Path.GetFileName(fileName.Replace('\\', '/')))
			{
				throw new ArgumentException("The message names no plain file name.");
			}
			return new XmlFileSpec(reader[CategoryParam], fileName);
		}
	}
}

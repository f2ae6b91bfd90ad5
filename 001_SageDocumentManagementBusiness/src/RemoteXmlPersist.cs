/*
 * The client's XML file store: the files live in the DM server's folders and are read, saved and
 * deleted through the server's messages (XmlFileInfo, XmlFileSave, XmlFileDelete, answered by
 * CategoryReaderTarget) on the client message board. The message names the category and file; a save
 * carries the XML as the message argument.
 */
using System;
using System.Globalization;
using Sage.Messaging;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Data
{
	public class RemoteXmlPersist : IXmlFilePersist
	{
		public RemoteXmlPersist()
		{
		}

		public IXmlFileInfo GetXmlFileInfo(IXmlFileSpec spec)
		{
			ISuccessResponse response = Send(CreateDescriptor(CategoryReaderTarget.FileInfoMsgId, spec), null);
			return XmlFileInfoConvert.FromXml(response.ReturnParams.Find(CategoryReaderTarget.FileInfoParam).Value);
		}

		public DateTime Save(IXmlFileSpec spec, DateTime lastWriteTime, string xml)
		{
			MessageTypeDescriptor mtd = CreateDescriptor(CategoryReaderTarget.FileSaveMsgId, spec);
			mtd[CategoryReaderTarget.LastWriteTimeParam] = lastWriteTime.Ticks.ToString(CultureInfo.InvariantCulture);
			return SendSave(mtd, xml, spec);
		}

		public DateTime Save(IXmlFileSpec spec, string xml)
		{
			return SendSave(CreateDescriptor(CategoryReaderTarget.FileSaveMsgId, spec), xml, spec);
		}

		public void Delete(IXmlFileSpec spec)
		{
			Send(CreateDescriptor(CategoryReaderTarget.FileDeleteMsgId, spec), null);
		}

		/// <summary>
		/// Sets the parameters a save carries besides the file's name.
		/// </summary>
		protected virtual void AddSaveParameters(MessageTypeDescriptor mtd)
		{
		}

		private DateTime SendSave(MessageTypeDescriptor mtd, string xml, IXmlFileSpec spec)
		{
			AddSaveParameters(mtd);
			ISuccessResponse response = Send(mtd, xml);
			IReturnParam conflict = response.ReturnParams.Find(CategoryReaderTarget.ConflictParam);
			if (conflict != null && conflict.Value == "true")
			{
				string msg = string.Format("{0} was changed by another user since it was read.", spec.FileName);
				throw new DmConcurrencyException(msg);
			}
			return new DateTime(Int64.Parse(response.ReturnParams.Find(CategoryReaderTarget.LastWriteTimeParam).Value, CultureInfo.InvariantCulture));
		}

		private static MessageTypeDescriptor CreateDescriptor(string msgId, IXmlFileSpec spec)
		{
			MessageTypeDescriptor mtd = new MessageTypeDescriptor(msgId);
			if (spec.Category != null && spec.Category.Length > 0)
			{
				mtd[CategoryReaderTarget.CategoryParam] = spec.Category;
			}
			mtd[CategoryReaderTarget.FileNameParam] = spec.FileName;
			return mtd;
		}

		private static ISuccessResponse Send(MessageTypeDescriptor mtd, string argument)
		{
			IMessageBoard board = ClientLocator.CreateClientMessageBoard();
			MessageResponseCollection responses = new MessageResponseCollection(board.SendMessage(mtd.Xml, argument));
			responses.ThrowExceptionIfErrorExists();
			return responses.Successes.Item(0);
		}
	}

	/// <summary>
	/// The client's store of the settings file. A save also asks the server to keep the settings in
	/// the DocuVault when PersistToDocuVault is set (that is, when leaving setup mode).
	/// </summary>
	public class RemoteSettingsXmlPersist : RemoteXmlPersist
	{
		public RemoteSettingsXmlPersist()
		{
		}

		public bool PersistToDocuVault
		{
			get { return _persistToDocuVault; }
			set { _persistToDocuVault = value; }
		}

		protected override void AddSaveParameters(MessageTypeDescriptor mtd)
		{
			mtd[CategoryReaderTarget.PersistToDocuVaultParam] = _persistToDocuVault ? "true" : "false";
		}

		private bool _persistToDocuVault;
	}
}

/*
 * The e-mail settings of the settings file: the mail server, its port and the sender address of the
 * notices DM sends. Kept in <EmailSettings Server="" Port="25" SenderEmail=""/> under the root.
 */
using System;
using System.Xml;
using Sage.DocumentManagement.Interfaces;

namespace Sage.DocumentManagement.Business
{
	public class EmailSettings
	{
		public EmailSettings()
		{
		}

		public string Server
		{
			get { return _server; }
			set { _server = value; }
		}

		public int Port
		{
			get { return _port; }
			set { _port = value; }
		}

		public string SenderEmail
		{
			get { return _senderEmail; }
			set { _senderEmail = value; }
		}

		private string _server = string.Empty;
		private int _port = 25;
		private string _senderEmail = string.Empty;
	}

	/// <summary>
	/// Loads the e-mail settings from the settings document and saves them back into it.
	/// </summary>
	public class EmailSettingsPersist : IXmlDocumentPersist
	{
		private const string EMAIL_QUERY = "//EmailSettings";
		private const string EMAIL_ELEMENT = "EmailSettings";
		private const string SERVER_ATTRIBUTE = "Server";
		private const string PORT_ATTRIBUTE = "Port";
		private const string SENDER_ATTRIBUTE = "SenderEmail";

		public EmailSettingsPersist()
		{
		}

		public EmailSettings EmailSettings
		{
			get { return _emailSettings; }
		}

		public void LoadFrom(XmlNode node)
		{
			XmlElement email = node.SelectSingleNode(EMAIL_QUERY) as XmlElement;
			if (email != null)
			{
				_emailSettings.Server = email.GetAttribute(SERVER_ATTRIBUTE);
				if (email.GetAttribute(PORT_ATTRIBUTE).Length > 0)
				{
					_emailSettings.Port = XmlConvert.ToInt32(email.GetAttribute(PORT_ATTRIBUTE));
				}
				_emailSettings.SenderEmail = email.GetAttribute(SENDER_ATTRIBUTE);
			}
		}

		public void SaveTo(XmlDocument doc)
		{
			XmlElement email = GetFragment(doc);
			if (email == null)
			{
				email = doc.CreateElement(EMAIL_ELEMENT);
				doc.DocumentElement.AppendChild(email);
			}
			email.SetAttribute(SERVER_ATTRIBUTE, _emailSettings.Server);
			email.SetAttribute(PORT_ATTRIBUTE, XmlConvert.ToString(_emailSettings.Port));
			email.SetAttribute(SENDER_ATTRIBUTE, _emailSettings.SenderEmail);
		}

		public XmlElement GetFragment(XmlDocument doc)
		{
			return doc.SelectSingleNode(EMAIL_QUERY) as XmlElement;
		}

		private readonly EmailSettings _emailSettings = new EmailSettings();
	}
}

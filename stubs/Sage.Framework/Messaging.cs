// Stand-in for the suite framework's Sage.Messaging message contracts: message channels, message targets
// and message type descriptors (the XML that names a message and carries its parameters).
//
// Descriptor XML (this stand-in's format):
//   <MessageTypeDescriptor msgId="MESSAGE_ID" Param1="value" Param2="value">...extended xml...</MessageTypeDescriptor>
// The root element's msgId attribute is the message id; every other attribute is a named parameter
// (names that are no XML names are stored through XmlConvert.EncodeLocalName); the root's inner XML is
// the extended XML, which may itself hold a whole inner descriptor (envelopes). A builder names the root
// MessageTypeDescriptor (callers find it by that name); a reader takes any element name.
using System;
using System.Xml;

namespace Sage.Messaging
{
	/// <summary>
	/// A channel that delivers a message descriptor with an argument.
	/// </summary>
	public interface IMessageChannel
	{
		string SendMessage(string messageTypeDescriptorAsXml, object argument);
		void PostMessage(string messageTypeDescriptorAsXml, object argument, IPostMessageReturn messageResponseSink);
	}

	/// <summary>
	/// Receives the response of a posted message.
	/// </summary>
	public interface IPostMessageReturn
	{
		string MessageResponse { set; }
	}

	/// <summary>
	/// A target that receives a message and answers nothing.
	/// </summary>
	public interface IMessageTarget
	{
		void ReceiveMessage(string xmlTypeDescriptor, object argument);
	}

	/// <summary>
	/// A target that receives a message and answers with response XML.
	/// </summary>
	public interface IMessageTargetWithReturn
	{
		string ReceiveMessage(string xmlTypeDescriptor, object argument);
	}

	public interface IMessageTypeDescriptor
	{
		string MessageId { get; set; }
		string this[string name] { get; set; }
		string ExtendedXml { get; set; }
		string Xml { get; set; }
	}

	/// <summary>
	/// Builds a message type descriptor.
	/// </summary>
	public class MessageTypeDescriptor : IMessageTypeDescriptor
	{
		internal const string IdAttribute = "msgId";

		public MessageTypeDescriptor()
		{
			_document = new XmlDocument();
			_document.AppendChild(_document.CreateElement("MessageTypeDescriptor"));
		}

		public MessageTypeDescriptor(string messageId) : this()
		{
			MessageId = messageId;
		}

		public string MessageId
		{
			get { return _document.DocumentElement.GetAttribute(IdAttribute); }
			set { _document.DocumentElement.SetAttribute(IdAttribute, value); }
		}

		public string this[string name]
		{
			get { return GetParam(_document.DocumentElement, name); }
			set
			{
				if (value == null)
					_document.DocumentElement.RemoveAttribute(XmlConvert.EncodeLocalName(name));
				else
					_document.DocumentElement.SetAttribute(XmlConvert.EncodeLocalName(name), value);
			}
		}

		public string ExtendedXml
		{
			get { return _document.DocumentElement.InnerXml; }
			set { _document.DocumentElement.InnerXml = value == null ? string.Empty : value; }
		}

		public string Xml
		{
			get { return _document.DocumentElement.OuterXml; }
			set { _document.LoadXml(value); }
		}

		internal static string GetParam(XmlElement root, string name)
		{
			XmlAttribute attribute = root.Attributes[XmlConvert.EncodeLocalName(name)];
			return attribute == null ? null : attribute.Value;
		}

		private readonly XmlDocument _document;
	}

	/// <summary>
	/// Reads a message type descriptor; absent parameters read as null.
	/// </summary>
	public class MessageTypeDescriptorReader
	{
		public MessageTypeDescriptorReader(string messageTypeDescriptorAsXml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(messageTypeDescriptorAsXml);
			_root = document.DocumentElement;
		}

		public string MessageId
		{
			get { return _root.GetAttribute(MessageTypeDescriptor.IdAttribute); }
		}

		public string this[string name]
		{
			get { return MessageTypeDescriptor.GetParam(_root, name); }
		}

		public string ExtendedXml
		{
			get { return _root.InnerXml; }
		}

		public string Xml
		{
			get { return _root.OuterXml; }
		}

		private readonly XmlElement _root;
	}
}

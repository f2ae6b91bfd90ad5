// Stand-in for the suite framework's Sage.Messaging message responses: success and error responses,
// their return parameters, and response collections that merge the answers of several targets.
//
// Response XML (this stand-in's format):
//   success:    <success targetId="ID"><param name="NAME" type="xsd:string">value</param>...</success>
//               (a param of type xsd:anyType holds XML: its value is the element's content)
//   error:      <error targetId="ID" source="SOURCE"><message>text</message><details>exception text</details></error>
//   collection: <responses>...success and error elements, in order...</responses>
// A collection reads a single success or error element as a collection of one, and an empty string as
// an empty collection.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Sage.Messaging
{
	public interface IMessageResponse
	{
		string Xml { get; }
		string TargetId { get; set; }
	}

	public interface IReturnParam
	{
		string Name { get; }
		string Value { get; }
		string Xml { get; }
	}

	public interface IReturnParams : IEnumerable
	{
		int Count { get; }
		IReturnParam Item(int index);
		IReturnParam Find(string name);
		void Add(IReturnParam returnParam);
	}

	public interface ISuccessResponse : IMessageResponse
	{
		IReturnParams ReturnParams { get; }
	}

	/// <summary>
	/// Merges the members of another collection into this one.
	/// </summary>
	public interface IMessageResponses2
	{
		void Merge(MessageResponseCollection responses);
	}

	/// <summary>
	/// Base of the success and error responses.
	/// </summary>
	public abstract class MessageResponse : IMessageResponse
	{
		public string TargetId
		{
			get { return _targetId; }
			set { _targetId = value == null ? string.Empty : value; }
		}

		public string Xml
		{
			get
			{
				XmlDocument document = new XmlDocument();
				return ToElement(document).OuterXml;
			}
		}

		internal abstract XmlElement ToElement(XmlDocument document);

		public static bool IsMessageResponseCollection(string xml)
		{
			XmlElement root = Parse(xml);
			return root != null && root.Name == MessageResponseCollection.ElementName;
		}

		/// <summary>
		/// Makes one response of the XML a channel answered, named by the given target id: a success or
		/// error element keeps its content; anything else becomes an error that quotes it.
		/// </summary>
		public static IMessageResponse Create(string name, string xml)
		{
			MessageResponse response = FromElement(Parse(xml));
			if (response == null)
			{
				ErrorResponse error = new ErrorResponse();
				error.Message = string.Format(CultureInfo.InvariantCulture, "Unrecognized response: '{0}'", xml);
				response = error;
			}
			response.TargetId = name;
			return response;
		}

		internal static XmlElement Parse(string xml)
		{
			if (xml == null || xml.Trim().Length == 0)
				return null;
			try
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(xml);
				return document.DocumentElement;
			}
			catch (XmlException)
			{
				return null;
			}
		}

		internal static MessageResponse FromElement(XmlElement element)
		{
			if (element == null)
				return null;
			if (element.Name == SuccessResponse.ElementName)
				return new SuccessResponse(element);
			if (element.Name == ErrorResponse.ElementName)
				return new ErrorResponse(element);
			return null;
		}

		private string _targetId = string.Empty;
	}

	public class ReturnParam : IReturnParam
	{
		/// <summary>The type of a value that is XML: it is carried as the param element's content.</summary>
		public const string XmlType = "xsd:anyType";

		public ReturnParam(string name, string value, string xsdType)
		{
			_name = name;
			_value = value;
			_xsdType = xsdType;
		}

		public string Name { get { return _name; } }
		public string Value { get { return _value; } }

		public string Xml
		{
			get { return ToElement(new XmlDocument()).OuterXml; }
		}

		internal XmlElement ToElement(XmlDocument document)
		{
			XmlElement element = document.CreateElement("param");
			element.SetAttribute("name", _name);
			element.SetAttribute("type", _xsdType);
			if (_xsdType == XmlType)
				element.InnerXml = _value == null ? string.Empty : _value;
			else
				element.InnerText = _value == null ? string.Empty : _value;
			return element;
		}

		private readonly string _name;
		private readonly string _value;
		private readonly string _xsdType;
	}

	/// <summary>
	/// The return parameters of a success response, in the order they were added.
	/// </summary>
	public class ReturnParams : IReturnParams
	{
		public int Count { get { return _params.Count; } }

		public IReturnParam Item(int index)
		{
			return (IReturnParam)_params[index];
		}

		public IReturnParam Find(string name)
		{
			foreach (IReturnParam returnParam in _params)
				if (returnParam.Name == name)
					return returnParam;
			return null;
		}

		public void Add(IReturnParam returnParam)
		{
			_params.Add(returnParam);
		}

		public IEnumerator GetEnumerator()
		{
			return _params.GetEnumerator();
		}

		private readonly ArrayList _params = new ArrayList();
	}

	public class SuccessResponse : MessageResponse, ISuccessResponse
	{
		internal const string ElementName = "success";

		public SuccessResponse()
		{
		}

		public SuccessResponse(string targetId)
		{
			TargetId = targetId;
		}

		internal SuccessResponse(XmlElement element)
		{
			TargetId = element.GetAttribute("targetId");
			foreach (XmlElement param in element.SelectNodes("param"))
			{
				string type = param.GetAttribute("type");
				_returnParams.Add(new ReturnParam(param.GetAttribute("name"), type == ReturnParam.XmlType ? param.InnerXml : param.InnerText, type));
			}
		}

		public ReturnParams ReturnParams
		{
			get { return _returnParams; }
		}

		IReturnParams ISuccessResponse.ReturnParams
		{
			get { return _returnParams; }
		}

		internal override XmlElement ToElement(XmlDocument document)
		{
			XmlElement element = document.CreateElement(ElementName);
			element.SetAttribute("targetId", TargetId);
			foreach (IReturnParam returnParam in _returnParams)
			{
				ReturnParam param = returnParam as ReturnParam;
				if (param == null)
					param = new ReturnParam(returnParam.Name, returnParam.Value, "xsd:string");
				element.AppendChild(param.ToElement(document));
			}
			return element;
		}

		private readonly ReturnParams _returnParams = new ReturnParams();
	}

	public class ErrorResponse : MessageResponse
	{
		internal const string ElementName = "error";

		public ErrorResponse()
		{
		}

		public ErrorResponse(Exception exception) : this(exception.Source, exception)
		{
		}

		public ErrorResponse(string source, Exception exception)
		{
			_source = source == null ? string.Empty : source;
			_message = exception.Message;
			_details = exception.ToString();
		}

		internal ErrorResponse(XmlElement element)
		{
			TargetId = element.GetAttribute("targetId");
			_source = element.GetAttribute("source");
			XmlNode message = element.SelectSingleNode("message");
			XmlNode details = element.SelectSingleNode("details");
			_message = message == null ? string.Empty : message.InnerText;
			_details = details == null ? string.Empty : details.InnerText;
		}

		public string Message
		{
			get { return _message; }
			set { _message = value == null ? string.Empty : value; }
		}

		internal override XmlElement ToElement(XmlDocument document)
		{
			XmlElement element = document.CreateElement(ElementName);
			element.SetAttribute("targetId", TargetId);
			element.SetAttribute("source", _source);
			element.AppendChild(document.CreateElement("message")).InnerText = _message;
			element.AppendChild(document.CreateElement("details")).InnerText = _details;
			return element;
		}

		private string _source = string.Empty;
		private string _message = string.Empty;
		private string _details = string.Empty;
	}

	/// <summary>
	/// The success responses of a collection.
	/// </summary>
	public class SuccessResponses
	{
		internal SuccessResponses(ArrayList successes)
		{
			_successes = successes;
		}

		public int Count { get { return _successes.Count; } }

		[System.Runtime.CompilerServices.IndexerName("Success")]
		public ISuccessResponse this[int index]
		{
			get { return (ISuccessResponse)_successes[index]; }
		}

		public ISuccessResponse Item(int index)
		{
			return this[index];
		}

		/// <summary>
		/// The first success answered by the given target id, or null.
		/// </summary>
		public ISuccessResponse Find(string targetId)
		{
			foreach (ISuccessResponse success in _successes)
				if (success.TargetId == targetId)
					return success;
			return null;
		}

		private readonly ArrayList _successes;
	}

	/// <summary>
	/// The responses of every target a message reached.
	/// </summary>
	public class MessageResponseCollection : IMessageResponses2
	{
		internal const string ElementName = "responses";

		public MessageResponseCollection()
		{
		}

		public MessageResponseCollection(string xml)
		{
			Xml = xml;
		}

		public void Add(IMessageResponse response)
		{
			MessageResponse own = response as MessageResponse;
			if (own == null)
				own = MessageResponse.Create(response.TargetId, response.Xml) as MessageResponse;
			_responses.Add(own);
		}

		public string Xml
		{
			get
			{
				XmlDocument document = new XmlDocument();
				XmlElement root = document.CreateElement(ElementName);
				document.AppendChild(root);
				foreach (MessageResponse response in _responses)
					root.AppendChild(response.ToElement(document));
				return root.OuterXml;
			}
			set
			{
				_responses.Clear();
				XmlElement root = MessageResponse.Parse(value);
				if (root == null)
				{
					if (value != null && value.Trim().Length > 0)
						throw new XmlException(string.Format(CultureInfo.InvariantCulture, "Not a message response: '{0}'", value));
					return;
				}
				if (root.Name == ElementName)
				{
					foreach (XmlNode node in root.ChildNodes)
					{
						MessageResponse response = MessageResponse.FromElement(node as XmlElement);
						if (response != null)
							_responses.Add(response);
					}
				}
				else
				{
					Add(MessageResponse.Create(root.GetAttribute("targetId"), value));
				}
			}
		}

		public int SuccessCount { get { return SuccessList.Count; } }

		public int ErrorCount { get { return _responses.Count - SuccessList.Count; } }

		public SuccessResponses Successes
		{
			get { return new SuccessResponses(SuccessList); }
		}

		/// <summary>
		/// The messages of the error responses, one line each, prefixed by the target that answered;
		/// empty when there is no error.
		/// </summary>
		public string FormattedErrorString
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				foreach (MessageResponse response in _responses)
				{
					ErrorResponse error = response as ErrorResponse;
					if (error == null)
						continue;
					if (builder.Length > 0)
						builder.Append(Environment.NewLine);
					if (error.TargetId.Length > 0)
						builder.AppendFormat(CultureInfo.InvariantCulture, "{0}: ", error.TargetId);
					builder.Append(error.Message);
				}
				return builder.ToString();
			}
		}

		public void ThrowExceptionIfErrorExists()
		{
			if (ErrorCount > 0)
				throw new MessageResponseErrorException(FormattedErrorString);
		}

		void IMessageResponses2.Merge(MessageResponseCollection responses)
		{
			_responses.AddRange(responses._responses);
		}

		private ArrayList SuccessList
		{
			get
			{
				ArrayList successes = new ArrayList();
				foreach (MessageResponse response in _responses)
					if (response is SuccessResponse)
						successes.Add(response);
				return successes;
			}
		}

		private readonly ArrayList _responses = new ArrayList();
	}

	/// <summary>
	/// Thrown when a response collection holds an error response.
	/// </summary>
	[Serializable]
	public class MessageResponseErrorException : ApplicationException
	{
		public MessageResponseErrorException(string message) : base(message)
		{
		}

		protected MessageResponseErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}

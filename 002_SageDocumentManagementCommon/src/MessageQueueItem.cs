/*
 * Pairs a message's XML with a file path. Both are set in the constructor and can be replaced
 * through the properties, with no checking or file access done here.
 */
namespace Sage.DocumentManagement.Common
{
	public class MessageQueueItem
	{
		//member variables
		private string _fullFilePath;
		private string _msgXml;

		//constructors
		public MessageQueueItem
			(string fullFilePath, string msgXml)
		{
			_fullFilePath = fullFilePath;
			_msgXml = msgXml;
		}

		//public properties
		public string FullFilePath
		{
			get {return _fullFilePath;}
			set {_fullFilePath = value;}
		}

		public string MsgXml
		{
			get {return _msgXml;}
			set {_msgXml = value;}
		}
	} //end class MessageQueueItem
}

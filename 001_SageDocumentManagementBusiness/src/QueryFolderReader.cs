using System;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using Sage.Messaging;
using Sage.Xml;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.Interfaces;
using Sage.DocumentManagement.Data;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Base class used for reading queries from remote or local repository folders.
	/// Extends read for remote or local repository access by setting the read methods
	/// used to fill the data structures with information.
	/// </summary>
	public abstract class QueryFolderReaderBase
	{
		/// <summary>
		/// The message Id of the message sent to TSFileManager to retrieve the query names.
		/// </summary>
		protected const string QueryListMsgId = "CategoryList";

		/// <summary>
		/// The message Id of the message sent to TSFileManager to retrieve the query XML.
		/// </summary>
		protected const string QueryContentsMsgId = "CategoryContents";

		/// <summary>
		/// The categories that the queries are read from.
		/// Used to set the extended xml of the message descriptor for query reads.
		/// </summary>
		private const string ExtendedXml = "<Categories><Category Name='SystemQuery' /><Category Name='UserQuery' /></Categories>";

		/// <summary>
		/// The extension used for queries.
		/// It's used by the file manager to spec the file type returned.
		/// </summary>
		private const string FileExtension = "*.xml";

		/// <summary>
		/// The Xpath to the query name in the query format.
		/// Used by the file manager to fille the name array when a Get XML is received.
		/// </summary>
		private const string FileNameXPath = @"//QueryName";

		/// <summary>
		/// Reference to an IXmlFilePersist object.
		/// </summary>
		private IXmlFilePersist _queryPersist;

		/// <summary>
		/// User query name string storage.
		/// </summary>
		private	string[] _userQueryNames;

		/// <summary>
		/// System query name string storage.
		/// </summary>
		private	string[] _systemQueryNames;

		/// <summary>
		/// Invalid query name string storage.
		/// </summary>
		private	string[] _invalidQueriesNames;

		/// <summary>
		/// User query xml string storage.
		/// </summary>
		private IXmlFileInfo[] _userQueries;

		/// <summary>
		/// System query xml string storage.
		/// </summary>
		private IXmlFileInfo[] _systemQueries;

		/// <summary>
		/// User query collection created from xml strings.
		/// </summary>
		private QueryCollection _userQueryCollection;

		/// <summary>
		/// System query collection created from xml strings.
		/// </summary>
		private QueryCollection _systemQueryCollection;

		/// <summary>
		/// The IndexList used to populate intially populate Query objects.
		/// </summary>
		private IndexList _indexList;

		/// <summary>
		/// The message type descritor used for all queries to the file manager.
		/// Has file extension, xpath to file name and extended xml categories.
		/// </summary>
		private MessageTypeDescriptor _mtd;

		/// <summary>
		/// This manager handles queries to TSFileManager.
		/// </summary>
		protected IMessageBoard _mb;

		/// <summary>
		/// Creates a message board to queue messages request queris.
		/// Must be implemented by a concrete derived class to specify a local
		/// or remote repository access message board.
		/// </summary>
		protected abstract void CreateMessageBoard();

		/// <summary>
		/// Set the IXmlFilePersist object used. 
		/// </summary>
		protected IXmlFilePersist XmlPersist
		{
			set {_queryPersist = value;}
		}
		/// <summary>
		/// Construct a new QueryFolderReader without any indexes in the IndexList.
		/// </summary>
		public QueryFolderReaderBase()
		{
			_mtd = new MessageTypeDescriptor();

			_mtd["FileSpec"] = FileExtension;
			_mtd["FileNameXPath"] = FileNameXPath;

			// When requesting a query list or contents the file manager pulls the files
			// from all the extended xml categories identified in ExtendedXml. Query categories
			// are SystemQuery and UserQuery which match the enumeration Query.QueryType.
			_mtd.ExtendedXml = ExtendedXml;

			CreateMessageBoard();
		}

		/// <summary>
		/// Construct a new QueryFolderReader with the sepecified indexes in the IndexList.
		/// </summary>
		/// <param name="indexList">IndexList to use when filling the query collections.</param>
		public QueryFolderReaderBase(IndexList indexList) : this()
		{
			_indexList = indexList;
		}

		/// <summary>
		/// Set the IndexList to be used filling Query objects with Index data.
		/// </summary>
		public IndexList IndexList 
		{
			set {_indexList = value;}
		}

		/// <summary>
		/// Read-only string array with SystemQuery names populated from a call
		/// to RefreshQueryNames.  If RefreshQueryNames has not yet been called a
		/// call is being made to populate the names.
		/// </summary>
		public string[] SystemQueryNames
		{
			get 
			{
				if(_systemQueryNames == null)
				{
					RequestQueryNames(QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames);
				}
				return _systemQueryNames;
			}
		}

		/// <summary>
		/// Read-only string array with UserQuery names populated from a call
		/// to RefreshQueryNames.  If RefreshQueryNames has not yet been called a
		/// call is being made to populate the names.
		/// </summary>
		public string[] UserQueryNames
		{
			get 
			{
				if(_userQueryNames == null)
				{
					RequestQueryNames(QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames);
				}
				return _userQueryNames;
			}
		}

		/// <summary>
		/// Read-only string array with InvalidQuery names populated from a call
		/// to RefreshQueryNames.  If RefreshQueryNames has not yet been called a
		/// call is being made to populate the names.  The invalid names are any
		/// file that has a query extension (.xml) that does not contain a valid query xml format.
		/// </summary>
		public string[] InvalidQueriesNames
		{
			get 
			{
				if(_invalidQueriesNames == null)
				{
					RequestQueryNames(QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames);
				}
				return _invalidQueriesNames;
			}
		}

		/// <summary>
		/// Read-only QueryCollection of SystemQueries if no queries have been read previously.
		/// A call is made to request system Query objects from the IQR or DM server.
		/// </summary>
		public QueryCollection SystemQueries
		{
			get
			{
				if(_systemQueryCollection == null)
				{
					FillCollection(SystemQueryXml, ref _systemQueryCollection);
				}
				return _systemQueryCollection;
			}
		}

		/// <summary>
		/// Read-only QueryCollection of UserQueries if no queries have been read previously.
		/// A call is made to request user Query objects from the IQR or DM server.
		/// </summary>
		public QueryCollection UserQueries
		{
			get
			{
				if(_userQueryCollection == null)
				{
					FillCollection(UserQueryXml, ref _userQueryCollection);
				}
				return _userQueryCollection;
			}
		}

		/// <summary>
		/// Read-only IXmlFileInfo[] of system query xml strings.  A call is made to get them if not obtained previously.
		/// A call is made to request system XmlFileInfo objects from the IQR or DM server.
		/// </summary>
		private IXmlFileInfo[] SystemQueryXml
		{
			get 
			{
				if(_systemQueries == null)
				{
					RequestQueryData(QueryContentsMsgId, ref _systemQueries, ref _userQueries);
				}
				return _systemQueries;
			}
		}

		/// <summary>
		/// Read-only IXmlFileInfo[] of user query xml strings.  A call is made to get them if not obtained previously.
		/// A call is made to request user XmlFileInfo objects from the IQR or DM server.
		/// </summary>
		private IXmlFileInfo[] UserQueryXml
		{
			get 
			{
				if(_userQueries == null)
				{
					RequestQueryData(QueryContentsMsgId, ref _systemQueries, ref _userQueries);
				}
				return _userQueries;
			}
		}

		/// <summary>
		/// Request Query Names from IQR or DM server.
		/// </summary>
		public void RefreshQueryNames()
		{
			RequestQueryNames(QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames);
		}

		/// <summary>
		/// Request Query xml strings from IQR or DM server and
		/// fill QueryCollections.
		/// </summary>
		public void RefreshQueries()
		{
			RequestQueryData(QueryContentsMsgId, ref _systemQueries, ref _userQueries);
			FillCollection(_systemQueries, ref _systemQueryCollection);
			FillCollection(_userQueries, ref _userQueryCollection);
		}

		/// <summary>
		/// Read a specified query Xml.
		/// </summary>
		/// <param name="queryType">Type of query system, user or invalid.</param>
		/// <param name="queryName">The name of the query.</param>
		/// <returns>A constructed Query with the query XML read from the repository.</returns>
		public Query ReadQuery(Query.QueryType queryType, string queryName)
		{
			IXmlFileInfo xmlInfo = _queryPersist.GetXmlFileInfo(new XmlFileSpec(queryType.ToString(), queryName + ".xml"));
			
			if(xmlInfo.Exists == false)
			{
				string error = string.Format("{0} {1}.xml cannot be found on the Document Management server", queryType.ToString(), queryName);
				throw new DmBaseException(error, new FileNotFoundException(error));
			}

			XmlDocument xDoc = new XmlDocument();

			return CreateQuery(xDoc, xmlInfo);
		}

		/// <summary>
		/// Sends a message requesting query names based on the message id passed.
		/// </summary>
		/// <param name="msgId">The message id used to identify the request with TSFileManager.</param>
		/// <param name="systemArray">On return set with the system query name array.</param>
		/// <param name="userArray">On return set with the user query name array.</param>
		/// <param name="invalidQueriesArray">On return set with the invalid query names array.</param>
		private void RequestQueryNames(string msgId, ref string[] systemArray, ref string[] userArray, ref string[] invalidQueriesArray)
		{
			_mtd.MessageId = msgId;
			string msgResponse = _mb.SendMessage(_mtd.Xml, null);
			MessageResponseCollection msgCol = new MessageResponseCollection(msgResponse);
			msgCol.ThrowExceptionIfErrorExists();

			FillStringArray(msgCol.Successes.Item(0).ReturnParams, ref systemArray);
			FillStringArray(msgCol.Successes.Item(1).ReturnParams, ref userArray);
			if(msgCol.Successes.Count >= 3)
			{
				FillStringArray(msgCol.Successes.Item(2).ReturnParams, ref invalidQueriesArray);
			}
			else
			{
				invalidQueriesArray = new string[0];
			}
		}
		
		/// <summary>
		/// Sends a message requesting query data based on the message id passed.
		/// </summary>
		/// <param name="msgId">The message id used to identify the request with TSFileManager.</param>
		/// <param name="systemArray">On return set with the system xml array.</param>
		/// <param name="userArray">On return set with the user xml array.</param>
		private void RequestQueryData(string msgId, ref IXmlFileInfo[] systemArray, ref IXmlFileInfo[] userArray)
		{
			_mtd.MessageId = msgId;
			string msgResponse = _mb.SendMessage(_mtd.Xml, null);
			MessageResponseCollection msgCol = new MessageResponseCollection(msgResponse);
			msgCol.ThrowExceptionIfErrorExists();

			FillXmlArray(msgCol.Successes.Item(0).ReturnParams, ref systemArray);
			FillXmlArray(msgCol.Successes.Item(1).ReturnParams, ref userArray);
		}

		/// <summary>
		/// Fills a string array passed from a messages IReturnParams.
		/// </summary>
		/// <param name="returnParams">IReturnParams container count and element(s).</param>
		/// <param name="theArray">String array to fill from IReturnParams elements.</param>
		private void FillStringArray(IReturnParams returnParams, ref string[] theArray)
		{
			theArray = new string[returnParams.Count];
			int i = 0;
			foreach(IReturnParam param in returnParams)
			{
				theArray[i++] = param.Value;
			}
		}

		/// <summary>
		/// Fills an IXmlFileInfo array passed from a messages IReturnParams.  
		/// XmlFileInfo objects contain a file XML string,  name and last write time.
		/// </summary>
		/// <param name="returnParams">IReturnParams container count and element(s).</param>
		/// <param name="theArray">IXmlFileInfo array to fill from IReturnParams elements.</param>
		private void FillXmlArray(IReturnParams returnParams, ref IXmlFileInfo[] theArray)
		{
			theArray = new IXmlFileInfo[returnParams.Count];
			int i = 0;
			foreach(IReturnParam param in returnParams)
			{
				theArray[i++] = XmlFileInfoConvert.FromXml(param.Value);;
			}
		}

		/// <summary>
		/// Creates a query collection from a collection of xml info strings.
		/// </summary>
		/// <param name="queryArray">Query xml string array to create Query objects from.</param>
		/// <param name="queryCollection">Collection of queries created to the type specified.</param>
		private void FillCollection(IXmlFileInfo[] queryArray, ref QueryCollection queryCollection)
		{
			XmlDocument xDoc = new XmlDocument();
			queryCollection = new QueryCollection();
			foreach(IXmlFileInfo info in queryArray)
			{
				Query query = CreateQuery(xDoc, info);
				queryCollection.Add(query);
			}
		}

		/// <summary>
		/// Creates a query using the XmlDocument and XmlFileInfo populated with the query xml string.
		/// </summary>
		/// <param name="doc">XmlDocument to use to construct XmlElement from XML string.</param>
		/// <param name="info">XmlFileInfo used to load the XmlDocument and set the TimeStamp.</param>
		/// <returns>Query created from the XmlFileInfo parameters.</returns>
		private Query CreateQuery(XmlDocument doc, IXmlFileInfo info)
		{
			Query query = new Query();
			query.IndexListReference = _indexList;
			doc.LoadXml(info.Xml);

			QueryDocumentPersist queryPersist = new QueryDocumentPersist(query);
			queryPersist.LoadFrom(doc.DocumentElement);
			query.TimeStamp = info.LastWriteTime;

			return query;
		}
	}

	/// <summary>
	/// Derived concrete QueryFolderReader sets the read methods to read queries from remote repository folders.
	/// </summary>
	public class QueryFolderReader : QueryFolderReaderBase
	{
		/// <summary>
		/// Construct a new QueryFolderReader without any indexes in the IndexList.  Sets
		/// the XmlPersist object to the remote file manager.
		/// </summary>
		public QueryFolderReader()
		{
			XmlPersist = new RemoteXmlPersist();
		}

		/// <summary>
		/// Construct a new QueryFolderReader with the sepecified indexes in the IndexList.
		/// Sets the XmlPersist object to the remote file manager.
		/// </summary>
		/// <param name="indexList">IndexList to use when filling the query collections.</param>
		public QueryFolderReader(IndexList indexList) : base(indexList)
		{
			XmlPersist = new RemoteXmlPersist();
		}

		/// <summary>
		/// Uses ClientLocator to create a message board aimed at a remote IQR category application.
		/// </summary>
		protected override void CreateMessageBoard()
		{
			_mb = ClientLocator.CreateClientMessageBoard();
		}
	}

	/// <summary>
	/// Derived concrete LocalQueryFolderReader sets the read methods to read queries from local repository folders.
	/// </summary>
	public class LocalQueryFolderReader : QueryFolderReaderBase
	{
		/// <summary>
		/// Construct a new QueryFolderReader without any indexes in the IndexList.  Sets
		/// the XmlPersist object to the local file manager.
		/// </summary>
		public LocalQueryFolderReader()
		{
			XmlPersist = new LocalXmlPersist();
		}

		/// <summary>
		/// Construct a new QueryFolderReader with the sepecified indexes in the IndexList.
		/// Sets the XmlPersist object to the local file manager.
		/// </summary>
		/// <param name="indexList">IndexList to use when filling the query collections.</param>
		public LocalQueryFolderReader(IndexList indexList) : base(indexList)
		{
			XmlPersist = new LocalXmlPersist();
		}

		/// <summary>
		/// Use the default catalog created MessageBoard to route messages to CategoryReaderTarget.
		/// </summary>
		protected override void CreateMessageBoard()
		{
			_mb = MessageBoardFactory.CreateMessageBoardFromDefaultCatalogFile();
			CategoryReaderTarget target = new CategoryReaderTarget();
			_mb.TargetCache.AddRunningTarget(QueryListMsgId, target);
			_mb.TargetCache.AddRunningTarget(QueryContentsMsgId, target);
		}
	}
}

/*
 * Reads what an index shows from its definition in the settings (Index.IndexXml), asking a lookup
 * service where the definition names one: an element carrying ServiceID="<message id>" is sent, as
 * ServiceState "ContextXml", to that target through the ServiceManager, which answers in "ReturnValue".
 * Before each request the reader puts the index ("Index"), the document ("Document") and the values
 * the lookup depends on ("Parameters") into the ServiceState for the targets, and the document's
 * settings into the request scope ("ConfigurationMediator").
 *   <Index IndexID="TS_Company">
 *     <DisplaySpecification Type="Alpha">
 *       <Description Value="Company"/> <Length Value="50"/> <DefaultValue Value="" ServiceID="..."/>
 *     </DisplaySpecification>
 *     <CustomDisplaySpecification Name=".." Type="Alpha"><Description Value=".."/><Length Value=".."/></CustomDisplaySpecification>
 *     <DataSpecification><DataList ServiceID="..."><Params>..</Params><DisplayMember>..</DisplayMember>..</DataList></DataSpecification>
 *   </Index>
 * Same pattern as DocumentTypeDataReader.
 */
using System;
using System.Collections;
using System.Xml;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	public class IndexDataReader
	{
		public IndexDataReader(Index index, ServiceManager sm) : this(index, sm, null)
		{
		}

		public IndexDataReader(Index index, ServiceManager sm, DMDocument document)
		{
			_index = index;
			_serviceManager = sm;
			_document = document;
		}

		#region Methods - Specification

		public string GetDescription()
		{
			return GetString("DisplaySpecification/Description", string.Empty);
		}

		public string GetCustomDescription()
		{
			return GetString("CustomDisplaySpecification/Description", string.Empty);
		}

		public int GetFieldLength()
		{
			return GetLength("DisplaySpecification/Length", _index.DisplayType);
		}

		public int GetCustomFieldLength()
		{
			return GetLength("CustomDisplaySpecification/Length", _index.CustomDisplaySpecification.DisplayType);
		}

		/// <summary>
		/// The value a new document gets for the index, or null when the index has none.
		/// </summary>
		public string GetDefaultIndexValue()
		{
			return GetString("DisplaySpecification/DefaultValue", null);
		}

		#endregion

		#region Methods - Data

		/// <summary>
		/// The items to choose from: a simple list's items, else what the data list's service answers
		/// (a DataTable) for the current document.
		/// </summary>
		public object GetListData()
		{
			return GetListData(null);
		}

		/// <summary>
		/// The items to choose from when the lookup depends on the given index values.
		/// </summary>
		public object GetListData(DMIndexes parameters)
		{
			if (_index.DisplayType == Index.IndexDisplayType.SimpleList || _index.DisplayType == Index.IndexDisplayType.Stamp)
			{
				return _index.SelectList;
			}

			object data = null;
			if (InitStateForSpecification("DataSpecification/DataList", parameters) && _serviceManager.HasServiceId)
			{
				data = _serviceManager.GetObjectResponse();
			}
			return data;
		}

		public string GetListDataDisplayMember()
		{
			return _index.DisplayMember;
		}

		public string GetListDataValueMember()
		{
			return _index.ValueMember;
		}

		public bool IsNoCache()
		{
			return _index.NoCache;
		}

		#endregion

		#region Utilities - Specification

		/// <summary>
		/// The service's answer for the element, else its Value attribute, else the default.
		/// </summary>
		private string GetString(string xpath, string defaultValue)
		{
			XmlElement node = Node(xpath);
			if (node == null)
			{
				return defaultValue;
			}

			InitStateForSpecification(xpath, null);
			if (_serviceManager.HasServiceId)
			{
				return _serviceManager.GetStringResponse();
			}
			return node.HasAttribute("Value") ? node.GetAttribute("Value") : defaultValue;
		}

		private int GetLength(string xpath, Index.IndexDisplayType displayType)
		{
			XmlElement node = Node(xpath);
			if (node == null)
			{
				return Index.DefaultLength(displayType);
			}

			InitStateForSpecification(xpath, null);
			if (_serviceManager.HasServiceId)
			{
				return _serviceManager.GetIntegerResponse();
			}
			return node.HasAttribute("Value") ? XmlConvert.ToInt32(node.GetAttribute("Value")) : Index.DefaultLength(displayType);
		}

		private XmlElement Node(string xpath)
		{
			return (_index.IndexXml == null) ? null : _index.IndexXml.SelectSingleNode(xpath) as XmlElement;
		}

		/// <summary>
		/// Puts the element's XML and the request's objects into the service state; false when the
		/// index has no such element.
		/// </summary>
		private bool InitStateForSpecification(string xpath, DMIndexes parameters)
		{
			ServiceState state = _serviceManager.ServiceState;
			XmlElement node = Node(xpath);
			if (node == null)
			{
				state.RemoveValue("ContextXml", ServiceStateScope.Local);
				return false;
			}

			state["ContextXml"] = node.OuterXml;
			state["Index"] = _index;
			state["Document"] = _document;
			state["Parameters"] = parameters;
			if (_document != null && _document.ConfigMediator != null)
			{
				state.AddOrUpdateValue("ConfigurationMediator", _document.ConfigMediator, ServiceStateScope.RequestScope);
			}
			return true;
		}

		#endregion

		#region Fields
		private Index _index;
		private ServiceManager _serviceManager;
		private DMDocument _document;
		#endregion
	}
}

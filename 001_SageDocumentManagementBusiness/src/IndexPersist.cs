/*
 * Turns the Index elements of an index-definitions XML block into Index objects held in the
 * inherited list, and writes the custom ones back into a document. Loading clears the list first.
 * For each Index element it then reads the optional flags, the display type and an optional length
 * override, gets description and length from an IndexDataReader, and adds pick-list items or
 * data-list bindings depending on the display type. Saving deletes every Index element marked
 * IsCustom='true' and rebuilds one element per custom index in list order, so built-in elements
 * stay as they were. GetFragment returns the block that both directions work on.
 */
namespace Sage.DocumentManagement.Business
{
	using System;
	using System.Xml;

	using Sage.Xml;

	/// <summary>
	/// Loads Index and IndexList; Saves IndexList
	/// </summary>
	public class IndexPersist : ListPersist
	{
        /// <summary>
        /// Descendant XPath: it matches an IndexDefinitions element at any depth, and
        /// SelectSingleNode with it yields only the first such element.
        /// </summary>
        const string INDEXDEFINITIONS_QUERY			= "//IndexDefinitions";
        private const string INDEXDEFINITIONS_ELEMENT = "IndexDefinitions";
		private const string INDEX_ELEMENT			= "Index";
		private const string INDEXID_ATTRIBUTE		= "IndexID";
		private const string ISCUSTOM_ATTRIBUTE		= "IsCustom";
		private const string ISHIDDEN_ATTRIBUTE		= "IsHidden";
		private const string HIDEINQUERY_ATTRIBUTE	= "HideInQuery";
		private const string HIDEINCODING_ATTRIBUTE	= "HideInCoding";
		private const string HIDEINMAINTENANCE_ATTRIBUTE	= "HideInMaintenance";
		private const string INDVUSE_ATTRIBUTE		= "InDVUse";
		private const string READONLYAFTER_RECEIVED_STAMPED_ATTRIBUTE = "ReadOnlyAfterReceivedStamped";
		private const string CHECK_USER_PERMISSION_ATTRIBUTE	= "CheckUserPermission";
		private const string DISPLAYSPECIFICATION_ELEMENT	= "DisplaySpecification";
		private const string CUSTOMDISPLAYSPECIFICATION_ELEMENT	= "CustomDisplaySpecification";
		private const string TYPE_ATTRIBUTE			= "Type";
		private const string VALUE_ATTRIBUTE		= "Value";
		private const string DESCRIPTION_ELEMENT	= "Description";
		private const string LENGTH_ELEMENT			= "Length";
		/// <summary>
		/// XPath axis prefix placed before element names so that SelectSingleNode looks only at
		/// direct children of the Index element.
		/// </summary>
		private const string CHILD_NODE				= "child::";
		private const string DATASPECIFICATION_ELEMENT = "DataSpecification";
		private const string SIMPLELIST_ELEMENT		= "SimpleList";
		private const string LISTITEM_ELEMENT		= "ListItem";
		private const string DISPLAY_ATTRIBUTE		= "Display";
		private const string NAME_ATTRIBUTE			= "Name";
		/// <summary>
		/// Attribute names read from the optional LengthOverride child of DisplaySpecification;
		/// both are read whenever that child exists.
		/// </summary>
		private const string LENGTH_OVERRIDE_DOC_TYPE = "DocType";
		private	const string LENGTH_OVERRIDE_LENGTH = "OverrideLength";

		public IndexPersist(ListBase lb, ConfigurationMediator configMediator) : base(lb, configMediator)
		{
		}

		/// <summary>
		/// Rebuilds the list from scratch: anything loaded before is discarded, and every Index
		/// under any IndexDefinitions element in the document is read, in document order.
		/// </summary>
		public override void LoadFrom(XmlNode xRoot)
		{
			this.ListBase.InnerList.Clear();
			XmlNodeList nodesIndexDefinition = xRoot.SelectNodes("//IndexDefinitions/Index");
			Index newIndex;
			XmlNode nodeIndexDisplaySpecification;
			string indexDisplayType;
			XmlNode nodeIndexLengthOverride;
			IndexDataReader indexDataReader;
			XmlNode nodeIndexCustomDisplaySpecification;
			string customName;
			string customDisplayType;
			XmlNodeList nodesDataListSimpleListItem;
			String display;
			String itemValue;
			XmlNode nodeDataListDisplayMember;
			XmlNode nodeDataListValueMember;
			XmlNode nodeDataListNoCache;
			XmlNode nodeColumnMap;

			foreach(XmlNode nodeIndexDefinition in nodesIndexDefinition)
			{
				//Get the basic index attributes
				newIndex = new Index(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, INDEXID_ATTRIBUTE), nodeIndexDefinition);
				// The index joins the list before its attributes are parsed, so if a later read
				// throws, this half-filled index stays in the list and the remaining elements are
				// not loaded.
				this.ListBase.InnerList.Add(newIndex);

				// Each flag attribute is optional; when it is absent the Index keeps the default
				// it was constructed with. XmlConvert.ToBoolean accepts only true, false, 1 or 0
				// and throws FormatException on anything else, e.g. IsCustom="yes".
				if (XmlHelper.AttributeExists(nodeIndexDefinition, ISCUSTOM_ATTRIBUTE))
				{
					newIndex.SetCustom(XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, ISCUSTOM_ATTRIBUTE)));
				}

				if (XmlHelper.AttributeExists(nodeIndexDefinition, ISHIDDEN_ATTRIBUTE))
				{
					newIndex.SetHidden(XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, ISHIDDEN_ATTRIBUTE)));
				}
				
				if (XmlHelper.AttributeExists(nodeIndexDefinition, HIDEINQUERY_ATTRIBUTE))
				{
					newIndex.SetHideInQuery(XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, HIDEINQUERY_ATTRIBUTE)));
				}
				
				if (XmlHelper.AttributeExists(nodeIndexDefinition, HIDEINCODING_ATTRIBUTE))
				{
					newIndex.SetHideInCoding(XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, HIDEINCODING_ATTRIBUTE)));
				}

				if (XmlHelper.AttributeExists(nodeIndexDefinition, HIDEINMAINTENANCE_ATTRIBUTE))
				{
					newIndex.SetHideInMaintenance(XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, HIDEINMAINTENANCE_ATTRIBUTE)));
				}

				if (XmlHelper.AttributeExists(nodeIndexDefinition, READONLYAFTER_RECEIVED_STAMPED_ATTRIBUTE))
				{
					newIndex.SetReadOnlyAfterReceivedStamped(XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, READONLYAFTER_RECEIVED_STAMPED_ATTRIBUTE)));
				}
				// Only the presence of CheckUserPermission matters; its value is never read, so
				// CheckUserPermission="false" still passes the operator list's current user to the
				// index.
				if (XmlHelper.AttributeExists(nodeIndexDefinition, CHECK_USER_PERMISSION_ATTRIBUTE))
				{
					newIndex.SetHasUserPermission(this.ConfigurationMediator.OperatorList.CurrentUser);
				}

				if (XmlHelper.AttributeExists(nodeIndexDefinition, INDVUSE_ATTRIBUTE))
				{
					newIndex.InDVUse = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(nodeIndexDefinition, INDVUSE_ATTRIBUTE));
				}

				//Get the index display properties and  set it to the new index
				nodeIndexDisplaySpecification = nodeIndexDefinition.SelectSingleNode(CHILD_NODE+DISPLAYSPECIFICATION_ELEMENT);
				// The display type is set first because it decides the list or data-list branch
				// below, and it is already on the index when the IndexDataReader is built from it.
				indexDisplayType = XmlHelper.GetRequiredAttribute(nodeIndexDisplaySpecification, TYPE_ATTRIBUTE);
				newIndex.SetDisplayType(indexDisplayType);

				// A relative path: only a LengthOverride directly under this index's
				// DisplaySpecification counts.
				nodeIndexLengthOverride = nodeIndexDisplaySpecification.SelectSingleNode("./LengthOverride");
				if(nodeIndexLengthOverride != null)
				{
					newIndex.OverrideDocType = XmlHelper.GetRequiredAttribute(nodeIndexLengthOverride, LENGTH_OVERRIDE_DOC_TYPE);
					// XmlConvert.ToInt32 throws on a non-integer value such as "10.5".
					newIndex.OverrideLength = XmlConvert.ToInt32(XmlHelper.GetRequiredAttribute(nodeIndexLengthOverride, LENGTH_OVERRIDE_LENGTH));
				}
				
				// Description and length come from the reader, not straight from the Description
				// and Length elements that SaveTo writes; the reader receives the index after its
				// display type and length override have been set.
				indexDataReader = new IndexDataReader(newIndex, this.ServiceManager);
				newIndex.Description = indexDataReader.GetDescription();
				newIndex.Length = indexDataReader.GetFieldLength();

				// The custom display spec is optional; when present, both its Name and Type are
				// read, and the same reader supplies its description and length.
				nodeIndexCustomDisplaySpecification = nodeIndexDefinition.SelectSingleNode("child::" + CUSTOMDISPLAYSPECIFICATION_ELEMENT);
				if (nodeIndexCustomDisplaySpecification != null)
				{
					customName = XmlHelper.GetRequiredAttribute(nodeIndexCustomDisplaySpecification, NAME_ATTRIBUTE);
					newIndex.CustomDisplaySpecification.Name = customName;
					customDisplayType = XmlHelper.GetRequiredAttribute(nodeIndexCustomDisplaySpecification, TYPE_ATTRIBUTE);
					newIndex.CustomDisplaySpecification.SetDisplayType(customDisplayType);
					newIndex.CustomDisplaySpecification.Description = indexDataReader.GetCustomDescription();
					newIndex.CustomDisplaySpecification.Length = indexDataReader.GetCustomFieldLength();
				}

				// If this is a simple list or stamp then read in the simplelist data
				if(newIndex.DisplayType == Index.IndexDisplayType.SimpleList || newIndex.DisplayType == Index.IndexDisplayType.Stamp)
				{
					// Items are taken in document order and appended to the index's list; with no
					// ListItem elements the list stays empty.
					nodesDataListSimpleListItem = nodeIndexDefinition.SelectNodes("child::DataSpecification/SimpleList/ListItem");
					foreach(XmlNode nodeDataListSimpleListItem in nodesDataListSimpleListItem)
					{
						display = string.Empty;
						itemValue = string.Empty;
						if (XmlHelper.AttributeExists(nodeDataListSimpleListItem, DISPLAY_ATTRIBUTE)) 
						{
							display = XmlHelper.GetRequiredAttribute(nodeDataListSimpleListItem, DISPLAY_ATTRIBUTE);
						}

						// Each item's own XML is placed in the service state under ContextXml
						// before the service is asked, so the response relates to this item.
						this.ServiceManager.ServiceState["ContextXml"] = nodeDataListSimpleListItem.OuterXml;

						// A service response replaces the Display attribute only when it is
						// non-empty; otherwise the attribute text is kept, or an empty string if
						// the attribute is absent.
						if(this.ServiceManager.HasServiceId)
						{
							string display2 = this.ServiceManager.GetStringResponse();

							if(null != display2 && display2!=string.Empty)
							{
								display = display2;
							}
						}

						// Example: Display="Red" Value="R" gives the pair (Red, R); Display="Red"
						// with no Value gives (Red, Red), where the value copies the display,
						// which the service may have replaced.
						if (XmlHelper.AttributeExists(nodeDataListSimpleListItem, VALUE_ATTRIBUTE)) 
						{
							//untranslated item 
							itemValue = XmlHelper.GetRequiredAttribute(nodeDataListSimpleListItem, VALUE_ATTRIBUTE);
						}
						else 
						{	
							//user entered item 
							itemValue = display;
						}

						newIndex.AddListItem(new DisplayItem(display, itemValue));
					}
				}
				else 
				{
					if(newIndex.DisplayType == Index.IndexDisplayType.DataList)
					{
						// The .// paths search all descendants of the Index, so the first
						// DataList/DisplayMember anywhere below it is used, not only one under a
						// DataSpecification.
						nodeDataListDisplayMember = nodeIndexDefinition.SelectSingleNode(".//DataList/DisplayMember");
						if(nodeDataListDisplayMember != null)
						{
							newIndex.SetDisplayMember(nodeDataListDisplayMember.InnerText);
						}

						nodeDataListValueMember = nodeIndexDefinition.SelectSingleNode(".//DataList/ValueMember");
						if(nodeDataListValueMember != null)
						{
							newIndex.SetValueMember(nodeDataListValueMember.InnerText);
						}

						// Selects the NoCache attribute node itself; its Value is parsed with the
						// same true/false/1/0 rule.
						nodeDataListNoCache = nodeIndexDefinition.SelectSingleNode(".//DataList/@NoCache");
						if (nodeDataListNoCache != null)
						{
							newIndex.SetNoCache(XmlConvert.ToBoolean(nodeDataListNoCache.Value));
						}

						// ColumnMap is looked for at any depth below the index and loads itself,
						// with the service manager passed along.
						nodeColumnMap = nodeIndexDefinition.SelectSingleNode(".//ColumnMap");
						if(nodeColumnMap != null)
						{
							newIndex.ColumnMap.LoadFrom(nodeColumnMap, this.ServiceManager);
						}
					}
				}
			}
		}	

		/// <summary>
		/// Only the first IndexDefinitions element found by tag name receives the new custom
		/// elements, wherever it sits in the document.
		/// </summary>
		public override void SaveTo(XmlDocument xDoc)
		{
			XmlNodeList indexDefinitions = xDoc.GetElementsByTagName(INDEXDEFINITIONS_ELEMENT);
			XmlNode nodeIndexDefinition = indexDefinitions.Item(0);

			//Remove all index fragments marked as custom. Custom indexes can be added, deleted and updated in the 
      //application however built-in indexes (IsCustom="false") must remain unchanged.
      XmlNodeList nodesCustomIndexes = ((XmlNode)xDoc).SelectNodes( INDEXDEFINITIONS_QUERY+"/"+INDEX_ELEMENT+"[@"+ISCUSTOM_ATTRIBUTE+"='true']");
			// The XPath filter compares the text literally, so only IsCustom='true' elements are
			// removed; an element with IsCustom="1" or "True" stays in place even though LoadFrom
			// reads it as custom.
			for (int k = nodesCustomIndexes.Count - 1; k >= 0; k--)
			{
				XmlNode nodeCustomIndex = nodesCustomIndexes[k];
				nodeCustomIndex.ParentNode.RemoveChild(nodeCustomIndex);
			}
			
			XmlElement xeIndex ;
			// Custom indexes are appended after the surviving built-in elements, in list order;
			// non-custom Index objects are skipped because their elements were never removed.
			foreach(Index index in ListBase)
			{
				if (index.IsCustom)
				{
					xeIndex = xDoc.CreateElement(INDEX_ELEMENT);
					nodeIndexDefinition.AppendChild(xeIndex);
					CreateIndexFragment(xDoc, index, xeIndex);
				}
			}
		}

		/// <summary>
		/// Fills an Index element that is already appended. IsCustom is always written as true, so
		/// the next SaveTo will remove and rebuild this element. XmlConvert.ToString writes the
		/// flags as lowercase true or false.
		/// </summary>
		private void CreateIndexFragment(XmlDocument xDoc, Index index, XmlElement indexElement)
		{
			indexElement.SetAttribute(INDEXID_ATTRIBUTE, index.Id);
			indexElement.SetAttribute(ISCUSTOM_ATTRIBUTE, "true");
			indexElement.SetAttribute(HIDEINQUERY_ATTRIBUTE, XmlConvert.ToString(index.HideInQuery));
			indexElement.SetAttribute(HIDEINCODING_ATTRIBUTE, XmlConvert.ToString(index.HideInCoding));
			indexElement.SetAttribute(HIDEINMAINTENANCE_ATTRIBUTE, XmlConvert.ToString(index.HideInMaintenance));
			indexElement.SetAttribute(INDVUSE_ATTRIBUTE, XmlConvert.ToString(index.InDVUse));

			XmlElement xeDisplaySpecification = xDoc.CreateElement(DISPLAYSPECIFICATION_ELEMENT);
			indexElement.AppendChild(xeDisplaySpecification);
			// Writes the enum member name, e.g. SimpleList, as the Type attribute that LoadFrom
			// reads back.
			xeDisplaySpecification.SetAttribute(TYPE_ATTRIBUTE,((Index.IndexDisplayType)index.DisplayType).ToString());
			
			XmlElement xeDescription = xDoc.CreateElement(DESCRIPTION_ELEMENT) ;
			xeDisplaySpecification.AppendChild(xeDescription) ;
			xeDescription.SetAttribute(VALUE_ATTRIBUTE, index.Description);

			// A length of zero or less is left out entirely rather than written as 0.
			if(index.Length > 0)
			{
				XmlElement xeLength = xDoc.CreateElement(LENGTH_ELEMENT) ;
				xeDisplaySpecification.AppendChild(xeLength) ;
				xeLength.SetAttribute(VALUE_ATTRIBUTE, index.Length.ToString());
			}

			//add the custom display primes
			if (index.CustomDisplaySpecification.Name != string.Empty )
			{
				XmlElement xeCustomDisplaySpecification = xDoc.CreateElement(CUSTOMDISPLAYSPECIFICATION_ELEMENT);
				indexElement.AppendChild(xeCustomDisplaySpecification);
				xeCustomDisplaySpecification.SetAttribute(NAME_ATTRIBUTE, index.CustomDisplaySpecification.Name);
				xeCustomDisplaySpecification.SetAttribute(TYPE_ATTRIBUTE,((Index.IndexDisplayType)index.CustomDisplaySpecification.DisplayType).ToString());
				
				XmlElement xeDescription1 = xDoc.CreateElement(DESCRIPTION_ELEMENT) ;
				xeCustomDisplaySpecification.AppendChild(xeDescription1) ;
				xeDescription1.SetAttribute(VALUE_ATTRIBUTE, index.CustomDisplaySpecification.Description);

				if(index.CustomDisplaySpecification.Length > 0)
				{
					XmlElement xeLength = xDoc.CreateElement(LENGTH_ELEMENT) ;
					xeCustomDisplaySpecification.AppendChild(xeLength) ;
					xeLength.SetAttribute(VALUE_ATTRIBUTE, index.CustomDisplaySpecification.Length.ToString());
				}
			}
			
			// Items are written under DataSpecification/SimpleList/ListItem, the path LoadFrom
			// reads back for SimpleList and Stamp indexes.
			if(Index.IndexDisplayType.SimpleList == index.DisplayType || Index.IndexDisplayType.Stamp == index.DisplayType) 
			{
				// Create a node for saving any SimpleList info
				XmlElement xeSimpleListDataSpecification = xDoc.CreateElement(DATASPECIFICATION_ELEMENT);
				indexElement.AppendChild(xeSimpleListDataSpecification);

				XmlElement xeSimpleList = xDoc.CreateElement(SIMPLELIST_ELEMENT);
				xeSimpleListDataSpecification.AppendChild(xeSimpleList);

				foreach(DisplayItem item in index.SelectList)
				{
					XmlElement xeSimpleListItem = xDoc.CreateElement(LISTITEM_ELEMENT);
					xeSimpleList.AppendChild(xeSimpleListItem);
					// Both attributes are always written, so on reload the Value attribute exists
					// and the item's value is not taken from its display text.
					xeSimpleListItem.SetAttribute(DISPLAY_ATTRIBUTE,item.Display);
					xeSimpleListItem.SetAttribute(VALUE_ATTRIBUTE,item.Value);
				}
			}
		}

        /// <summary>
        /// Returns the first IndexDefinitions element in the document, or null if there is none.
        /// </summary>
        public override XmlElement GetFragment(XmlDocument xDoc)
        {
            return xDoc.SelectSingleNode(INDEXDEFINITIONS_QUERY) as XmlElement;
        }
	}
}

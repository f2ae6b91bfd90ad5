/*
 * Loads the document type list from the configuration XML and writes it back. LoadFrom clears the
 * shared list and rebuilds one DocumentType per Document element, with its attributes, custom
 * display spec, display conditions, Index children and DocGroup children. When LoadServiceTargets
 * is set, it also evaluates the display conditions and security entries. SaveTo needs exactly one
 * DocumentTypes element, empties it and regenerates every child from the list. In setup mode it
 * first switches on types that belong to an active group. Optional attributes are written only
 * when they differ from the class default constants, and on load an absent attribute leaves the
 * default, so a save and reload round-trips.
 */
using System;
using System.Diagnostics;			//Trace
using System.ComponentModel;		//CancelEventArgs
using System.Xml;
using System.Xml.XPath;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.Xml;

namespace Sage.DocumentManagement.Business
{

	/// <summary>
	/// Save/restore persistence of document types
	/// </summary>
	public class DocumentTypePersist : ListPersist
	{
		#region Private constants

		/// <summary>
		/// The leading '//' matches a DocumentTypes element at any depth, and GetFragment returns
		/// the first match.
		/// </summary>
		private const string DOCUMENT_TYPES_QUERY					= "//DocumentTypes";
		private const string DOCUMENT_TYPES_ELEMENT					= "DocumentTypes";
		private const string DOCUMENT_ELEMENT						= "Document";
		private const string DOCUMENTID_ATTRIBUTE					= "DocumentID";
		private const string DESCRIPTION_ATTRIBUTE					= "Description";
		private const string ACTIVE_ATTRIBUTE						= "Active";
		private const string INDEX_ELEMENT							= "Index";
		private const string DOC_GROUP_ELEMENT						= "DocGroup";
		private const string GROUPID_ATTRIBUTE						= "GroupID";
		private const string INDEXID_ATTRIBUTE						= "IndexID";
		private const string INUSE_ATTRIBUTE						= "InUse";
		private const string RECEIVEDSTAMPID_ATTRIBUTE				= "ReceivedStampID";
		private const string CODINGSTAMPID_ATTRIBUTE				= "CodingStampID";
		private const string READONLYINSETTINGS_ATTRIBUTE			= "ReadOnlyInSettings";
		private const string READONLYINCODINGPANE_ATTRIBUTE			= "ReadOnlyInCodingPane";
		private const string VISIBLE_ATTRIBUTE						= "Visible";
		private const string HIDEINMAINTENANCE_ATTRIBUTE			= "HideInMaintenance";
		private const string HIDEINQUERY_ATTRIBUTE					= "HideInQuery";
		private const string HIDEINCODING_ATTRIBUTE					= "HideInCoding";
		private const string CUSTOMDISPLAYSPECIFICATION_ELEMENT		= "CustomDisplaySpecification";			
		private const string CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE	= "CustomDisplaySpecification";	//attribute of Index element, not Document element
		private const string DISPLAYCONDITIONS_ELEMENT				= "DisplayConditions";
		private const string NAME_ATTRIBUTE							= "Name";

		private const string DMSECURITY_ELEMENT						= "DMSecurity";
		private const string TYPEINSTANCE_ELEMENT					= "TypeInstance";

		private const string FIELD_NAME_ATTRIBUTE					= "FieldName";
		private const string DB_NAME_ATTRIBUTE						= "DbTableName";
		private const string ALWAYSSHOWINQUERY_ATTRIBUTE			= "AlwaysShowInQuery";
		private const string LINKEDDOCTYPE_ATTRIBUTE				= "LinkedDocType";


		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentTypePersist"/> class.
		/// </summary>
		/// <param name="listBase">The list base.</param>
		/// <param name="configMediator">The config mediator.</param>
		public DocumentTypePersist(ListBase listBase, ConfigurationMediator configMediator) : base(listBase, configMediator)
		{
		}//Constructor

		#endregion

		#region Overriden methods

		/// <summary>
		/// Load document types from XML configuration file
		/// </summary>
		/// <param name="root">Root XML child</param>
		public override void LoadFrom(XmlNode root)
		{
			//Clear out current list
			this.ListBase.InnerList.Clear();

			// An absolute path is evaluated from the owning document's root, not from root itself,
			// so every Document under any DocumentTypes element in the document is loaded.
			XmlNodeList DocTypeNodeList = root.SelectNodes("//DocumentTypes/Document");
			foreach (XmlNode oDocNode in DocTypeNodeList)
			{
				//Requried attribute
				DocumentType documentType = new DocumentType(XmlHelper.GetRequiredAttribute(oDocNode, DOCUMENTID_ATTRIBUTE), this.ConfigurationMediator.IndexList, oDocNode.OuterXml);
				documentType.Description = XmlHelper.GetRequiredAttribute(oDocNode, DESCRIPTION_ATTRIBUTE);
				documentType.IsActive = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(oDocNode, ACTIVE_ATTRIBUTE));
				documentType.ReceivedStampId = XmlHelper.GetRequiredAttribute(oDocNode, RECEIVEDSTAMPID_ATTRIBUTE);
				documentType.CodingStampId = XmlHelper.GetRequiredAttribute(oDocNode, CODINGSTAMPID_ATTRIBUTE);
				// Loaded into InternalInUse, while SaveTo writes the InUse property back under the
				// same attribute name.
				documentType.InternalInUse = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(oDocNode, INUSE_ATTRIBUTE));
				//Optional attribute (not in configuration.xml, but in configuration DB until v7.0)
				if (XmlHelper.AttributeExists(oDocNode, READONLYINSETTINGS_ATTRIBUTE))
				{
					// Each optional attribute is read only when present; otherwise the property
					// keeps whatever value the DocumentType constructor gave it.
					documentType.ReadOnlyInSettings = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(oDocNode, READONLYINSETTINGS_ATTRIBUTE));
				}	
				//Show/hide in query setup 
				if (XmlHelper.AttributeExists(oDocNode, VISIBLE_ATTRIBUTE))
				{
					documentType.Visible = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(oDocNode, VISIBLE_ATTRIBUTE));
				}
				//Always show this Doc Type in query window
				if (XmlHelper.AttributeExists(oDocNode, ALWAYSSHOWINQUERY_ATTRIBUTE))
				{
					documentType.AlwaysShowInQuery = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(oDocNode, ALWAYSSHOWINQUERY_ATTRIBUTE));
				}
				//Indicates that this type is dependent on or ancillary to the main document.
				if (XmlHelper.AttributeExists(oDocNode, LINKEDDOCTYPE_ATTRIBUTE))
				{
					documentType.LinkedDocType = XmlConvert.ToBoolean(XmlHelper.GetRequiredAttribute(oDocNode, LINKEDDOCTYPE_ATTRIBUTE));
				}

				//This document type's custom display spec
				XmlNode xCustDispSpec = oDocNode.SelectSingleNode(CUSTOMDISPLAYSPECIFICATION_ELEMENT);
				// SelectSingleNode with a bare name looks only at direct children. The spec is
				// taken only when it carries a Name attribute, and its whole OuterXml is kept so
				// SaveTo can rebuild it.
				if (xCustDispSpec != null && XmlHelper.AttributeExists(xCustDispSpec, NAME_ATTRIBUTE))
				{
					documentType.CustomDisplaySpecificationName = XmlHelper.GetRequiredAttribute(xCustDispSpec, NAME_ATTRIBUTE);
					documentType.CustomDisplaySpecificationXml = xCustDispSpec.OuterXml;
				}

				XmlNode displayCondNode = oDocNode.SelectSingleNode(DISPLAYCONDITIONS_ELEMENT);
				if (displayCondNode != null)
				{
					// The raw XML is stored whether or not the conditions are evaluated below, so
					// SaveTo writes them back unchanged either way.
					documentType.DisplayConditionsXml = displayCondNode.OuterXml;

					DocumentTypeDataReader docTypeReader = new DocumentTypeDataReader(documentType, this.ServiceManager);
					// Conditions are evaluated only when LoadServiceTargets is set; otherwise
					// DisplayConditionsMet keeps its initial value. The count check runs first,
					// and its result gates the security checks.
					if (LoadServiceTargets)
					{
						//first check the item counts
						documentType.DisplayConditionsMet = docTypeReader.GetDisplayConditions();

						//Then check security as necessary.
						//NOTE: New 'count' items should not contain any security objects.
						XmlNodeList displayCondDMSecurityList = displayCondNode.SelectNodes(".//DMSecurity/TypeInstance");

						DMSecurityFactory secFact = new DMSecurityFactory();
						foreach (XmlNode oNode in displayCondDMSecurityList)
						{
							// An exception while creating or checking one entry is traced and the
							// loop moves on. The flag is cleared, and an entry whose
							// CheckSecurity threw has already been added to DMSecurityColl.
							try
							{
								// Entries are handled in document order, and each can only keep or
								// clear the flag. Once the count check or any entry fails, later
								// entries are neither created nor collected. Example: with three
								// entries where the second fails, two are added and the third is
								// skipped.
								if (documentType.DisplayConditionsMet)
								{
									IDMSecurity itemSecurityEntry = secFact.CreateSecurityObject(oNode.OuterXml);
									documentType.DMSecurityColl.Add(itemSecurityEntry);
									documentType.DisplayConditionsMet = itemSecurityEntry.CheckSecurity();
								}
							}
							catch (System.Exception e)
							{
								Trace.WriteLine(string.Format("Exception when creating security object: {0}", e.Message));
								documentType.DisplayConditionsMet = false;
							}
						}
					}
				}

				// The type joins the list before its indexes and groups are read; they are added
				// to this same object afterwards.
				this.ListBase.InnerList.Add(documentType);

				// Relative names on the navigator select direct children only, in document order.
				// AddActiveIndex and DocGroups receive them in that order.
				XPathNavigator docTypeNav = oDocNode.CreateNavigator();
				XPathNodeIterator docNavIterator = docTypeNav.Select(INDEX_ELEMENT);
				while (docNavIterator.MoveNext())
				{	//indexes, true=active indexes
					// IndexID and InUse are mandatory per index. Every other attribute falls back
					// to an ActiveIndex default constant, the same constant SaveTo compares
					// against, so a value omitted here is omitted again on save.
					string prmIndexId = XPathHelper.GetRequiredAttribute(docNavIterator, INDEXID_ATTRIBUTE);
					bool prmIsActive = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(docNavIterator, INUSE_ATTRIBUTE));
					bool prmReadOnlyInSettings = ActiveIndex.defaultReadOnlyInSettings;
					if (XPathHelper.AttributeExists(docNavIterator, READONLYINSETTINGS_ATTRIBUTE))
					{	//optional, defaults to false
						prmReadOnlyInSettings = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(docNavIterator, READONLYINSETTINGS_ATTRIBUTE));
					}
					bool prmReadOnlyInCodingPane = ActiveIndex.defaultReadOnlyInCodingPane;
					if (XPathHelper.AttributeExists(docNavIterator, READONLYINCODINGPANE_ATTRIBUTE))
					{	//optional, defaults to false
						prmReadOnlyInCodingPane = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(docNavIterator, READONLYINCODINGPANE_ATTRIBUTE));
					}
					bool prmHideInMaintenance = ActiveIndex.defaultHideInMaintenance;
					if (XPathHelper.AttributeExists(docNavIterator, HIDEINMAINTENANCE_ATTRIBUTE))
					{	//optional, defaults to false
						prmHideInMaintenance = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(docNavIterator, HIDEINMAINTENANCE_ATTRIBUTE));
					}
					bool prmHideInQuery = ActiveIndex.defaultHideInQuery;
					if (XPathHelper.AttributeExists(docNavIterator, HIDEINQUERY_ATTRIBUTE))
					{	//optional, defaults to false
						prmHideInQuery = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(docNavIterator, HIDEINQUERY_ATTRIBUTE));
					}
					bool prmHideInCoding = ActiveIndex.defaultHideInCoding;
					if (XPathHelper.AttributeExists(docNavIterator, HIDEINCODING_ATTRIBUTE))
					{	//optional, defaults to false
						prmHideInCoding = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(docNavIterator, HIDEINCODING_ATTRIBUTE));
					}
					string prmCustomDisplaySpec = ActiveIndex.defaultCustomDisplaySpecification;
					if (XPathHelper.AttributeExists(docNavIterator, CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE))
					{	//optional
						prmCustomDisplaySpec = XPathHelper.GetRequiredAttribute(docNavIterator, CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE);
					}

					string prmFieldName = ActiveIndex.defaultFieldName;
					if (XPathHelper.AttributeExists(docNavIterator, FIELD_NAME_ATTRIBUTE))
					{	//optional
						prmFieldName = XPathHelper.GetRequiredAttribute(docNavIterator, FIELD_NAME_ATTRIBUTE);
					}

					string prmDbTableName = ActiveIndex.defaultDbTableName;
					if (XPathHelper.AttributeExists(docNavIterator, DB_NAME_ATTRIBUTE))
					{	//optional
						prmDbTableName = XPathHelper.GetRequiredAttribute(docNavIterator, DB_NAME_ATTRIBUTE);
					}

					// Each index is built against the shared IndexList from the
					// ConfigurationMediator, the same list given to the DocumentType constructor.
					documentType.AddActiveIndex(new ActiveIndex(documentType, prmIndexId, prmIsActive,
						this.ConfigurationMediator.IndexList, prmReadOnlyInSettings, prmReadOnlyInCodingPane,
						prmHideInMaintenance, prmHideInQuery, prmHideInCoding, prmCustomDisplaySpec, prmFieldName, prmDbTableName));
				}

				XPathNodeIterator groupNavIterator = docTypeNav.Select(DOC_GROUP_ELEMENT);
				while (groupNavIterator.MoveNext())
				{
					string prmGroupId = XPathHelper.GetRequiredAttribute(groupNavIterator, GROUPID_ATTRIBUTE);
					// Group IDs are kept as plain strings; they are resolved against
					// DocumentGroupList only during a setup-mode save.
					documentType.DocGroups.Add(prmGroupId);
				}
			}
		}// LoadFrom

		/// <summary>
		/// Save document types to XML configuration file
		/// </summary>
		/// <param name="xDoc">XmlDocument that will receie the node(s)</param>
		public override void SaveTo(XmlDocument xDoc)
		{
			// GetElementsByTagName searches the whole document by name, and Item(0) gives null
			// when nothing matches. So both zero matches and two or more matches throw before
			// anything is modified.
			XmlNodeList nodeList = xDoc.GetElementsByTagName(DOCUMENT_TYPES_ELEMENT);
			XmlNode rootNode = nodeList.Item(0);
			if (rootNode == null || nodeList.Count != 1)
			{
				throw (new XmlException("Missing or multiple DM configuration element(s): " + DOCUMENT_TYPES_ELEMENT, null));
			}
			// RemoveAll drops every child and attribute of DocumentTypes, so the in-memory list
			// fully replaces the saved content. Any Document not in the list is gone after the
			// save.
			rootNode.RemoveAll();

			foreach (DocumentType documentType in this.ListBase.InnerList)
			{
				// Elements must be created by xDoc itself to be appendable to its tree.
				XmlElement documentTypeElement = xDoc.CreateElement(DOCUMENT_ELEMENT);
				documentTypeElement.SetAttribute(DOCUMENTID_ATTRIBUTE, documentType.DocumentTypeId);
				documentTypeElement.SetAttribute(DESCRIPTION_ATTRIBUTE, documentType.Description);

				//Turning on any doc type that is a member of an active doc group
				//when saving it in Setup mode. We want to get away from the inUse flag eventually.
				if (this.ConfigurationMediator.ConfigurationSettings.SetupMode)
				{
					// This runs before Active is written, so the output reflects the group check.
					// It also changes IsActive on the object in memory, not only in the file.
					SetDocTypeActiveFromDocGroupSettings(documentType);
				}
				documentTypeElement.SetAttribute(ACTIVE_ATTRIBUTE, XmlConvert.ToString(documentType.IsActive));

				documentTypeElement.SetAttribute(RECEIVEDSTAMPID_ATTRIBUTE, documentType.ReceivedStampId);
				documentTypeElement.SetAttribute(CODINGSTAMPID_ATTRIBUTE, documentType.CodingStampId);
				// The literals match XmlConvert.ToString output, so LoadFrom's
				// XmlConvert.ToBoolean reads them back.
				documentTypeElement.SetAttribute(INUSE_ATTRIBUTE, documentType.InUse ? "true" : "false");
				//The settings below are optional; only save if different from their default value.
				if (documentType.ReadOnlyInSettings != DocumentType.defaultReadOnlyInSettings)
				{
					// A default value is never written; on reload the attribute is absent and the
					// property keeps its constructor value.
					documentTypeElement.SetAttribute(READONLYINSETTINGS_ATTRIBUTE, documentType.ReadOnlyInSettings ? "true" : "false");
				}
				//Show/hide document type in query window
				if (documentType.Visible != DocumentType.defaultVisible)
				{
					documentTypeElement.SetAttribute(VISIBLE_ATTRIBUTE, documentType.Visible ? "true" : "false");
				}
				//Always show document type in query window even when empty
				if (documentType.AlwaysShowInQuery != DocumentType.defaultAlwaysShowInQuery)
				{
					documentTypeElement.SetAttribute(ALWAYSSHOWINQUERY_ATTRIBUTE, documentType.AlwaysShowInQuery ? "true" : "false");
				}
				//Determines the "Document Actions" shown for this document under a document group in the tree.
				if (documentType.LinkedDocType != DocumentType.defaultLinkedDocType)
				{
					documentTypeElement.SetAttribute(LINKEDDOCTYPE_ATTRIBUTE, documentType.LinkedDocType ? "true" : "false");
				}

				//Custom Display Specification
				if (documentType.CustomDisplaySpecificationName != "" && documentType.CustomDisplaySpecificationXml != null)
				{
					// The stored OuterXml is parsed into its own XmlDocument and rebuilt with
					// xDoc.CreateElement, because a node owned by another XmlDocument cannot be
					// appended to xDoc.
					XmlDocument xCustDisplaySpecXml = new XmlDocument();
					xCustDisplaySpecXml.LoadXml(documentType.CustomDisplaySpecificationXml);

					XmlNodeList custDispSpecNodeList = xCustDisplaySpecXml.SelectNodes(CUSTOMDISPLAYSPECIFICATION_ELEMENT);
					if (custDispSpecNodeList != null)
					{
						// A bare-name query from the document node can match only the root
						// element. The count is 1 when the root is named
						// CustomDisplaySpecification and 0 otherwise, and anything but 1 throws.
						if (custDispSpecNodeList.Count != 1)
						{
							throw new XmlException("Multiple Display Specification element(s) for doc type: " + documentType.Description, null);
						}

						XmlNode xOldCustDispSpec = custDispSpecNodeList.Item(0);

						XmlElement xNewCustDispSpec = xDoc.CreateElement(CUSTOMDISPLAYSPECIFICATION_ELEMENT);
						foreach (XmlAttribute nextAttr in xOldCustDispSpec.Attributes)
						{
							xNewCustDispSpec.SetAttribute(nextAttr.Name, nextAttr.Value);
						}

						// Only one level below the spec is copied: each child becomes an element
						// with the same name and attributes, while its text and its own children
						// are not carried over.
						foreach (XmlNode curNodeCustDispChild in xOldCustDispSpec.ChildNodes)
						{
							XmlElement xThisCustDispSpecChild = xDoc.CreateElement(curNodeCustDispChild.Name);

							foreach (XmlAttribute nextAttr in curNodeCustDispChild.Attributes)
							{
								xThisCustDispSpecChild.SetAttribute(nextAttr.Name, nextAttr.Value);
							}

							xNewCustDispSpec.AppendChild(xThisCustDispSpecChild);
						}
						
						documentTypeElement.AppendChild(xNewCustDispSpec);
					}
				}

				// Display conditions follow the same parse-and-rebuild pattern as the display
				// spec, but are copied to full depth.
				if (documentType.DisplayConditionsXml != "" && documentType.DisplayConditionsXml != null)
				{
					XmlDocument xDisplayCondXmlDoc = new XmlDocument();
					xDisplayCondXmlDoc.LoadXml(documentType.DisplayConditionsXml);

					XmlNodeList DisplayCondNodeList = xDisplayCondXmlDoc.SelectNodes(DISPLAYCONDITIONS_ELEMENT);
					if (DisplayCondNodeList != null)
					{
						if (DisplayCondNodeList.Count != 1)
						{
							throw new XmlException("Multiple DisplayCondition element(s) for doc type: " + documentType.Description, null);
						}

						XmlNode xOldDisplayCond = DisplayCondNodeList.Item(0);

						XmlElement xNewDisplayCond = xDoc.CreateElement(DISPLAYCONDITIONS_ELEMENT);
						foreach (XmlAttribute nextAttr in xOldDisplayCond.Attributes)
						{
							xNewDisplayCond.SetAttribute(nextAttr.Name, nextAttr.Value);
						}
												
						// The recursive copy keeps nested condition elements and their text,
						// unlike the one-level copy used for the display spec above.
						WriteChildNodes(xDoc, xOldDisplayCond, xNewDisplayCond);					

						documentTypeElement.AppendChild(xNewDisplayCond);
					}
				}

				foreach (ActiveIndex activeIndex in documentType.ActiveIndexes)
				{
					// IndexID and InUse are always written because LoadFrom requires them on every
					// Index element.
					XmlElement activeIndexElement = xDoc.CreateElement(INDEX_ELEMENT);
					activeIndexElement.SetAttribute(INDEXID_ATTRIBUTE, activeIndex.IndexId);
					activeIndexElement.SetAttribute(INUSE_ATTRIBUTE, XmlConvert.ToString(activeIndex.InUse));
					if (activeIndex.ReadOnlyInSettings != ActiveIndex.defaultReadOnlyInSettings)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(READONLYINSETTINGS_ATTRIBUTE, XmlConvert.ToString(activeIndex.ReadOnlyInSettings));
					}
					if (activeIndex.ReadOnlyInCodingPane != ActiveIndex.defaultReadOnlyInCodingPane)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(READONLYINCODINGPANE_ATTRIBUTE, XmlConvert.ToString(activeIndex.ReadOnlyInCodingPane));
					}
					if (activeIndex.HideInMaintenance != ActiveIndex.defaultHideInMaintenance)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(HIDEINMAINTENANCE_ATTRIBUTE, XmlConvert.ToString(activeIndex.HideInMaintenance));
					}
					if (activeIndex.HideInQuery != ActiveIndex.defaultHideInQuery)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(HIDEINQUERY_ATTRIBUTE, XmlConvert.ToString(activeIndex.HideInQuery));
					}
					if (activeIndex.HideInCoding != ActiveIndex.defaultHideInCoding)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(HIDEINCODING_ATTRIBUTE, XmlConvert.ToString(activeIndex.HideInCoding));
					}
					if (activeIndex.CustomDisplaySpecification != ActiveIndex.defaultCustomDisplaySpecification)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(CUSTOMDISPLAYSPECIFICATION_ATTRIBUTE, activeIndex.CustomDisplaySpecification);
					}
					if (activeIndex.FieldName != ActiveIndex.defaultFieldName)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(FIELD_NAME_ATTRIBUTE, activeIndex.FieldName);
					}
					if (activeIndex.DbTableName != ActiveIndex.defaultDbTableName)
					{	//only save if non-default value
						activeIndexElement.SetAttribute(DB_NAME_ATTRIBUTE, activeIndex.DbTableName);
					}

					documentTypeElement.AppendChild(activeIndexElement);
				}

				// Each group ID becomes its own DocGroup element after all Index elements.
				// LoadFrom selects Index and DocGroup separately by name, so their relative order
				// does not matter.
				for (int i = 0; i < documentType.DocGroups.Count; i++)
				{
					XmlElement docGroupElement = xDoc.CreateElement(DOC_GROUP_ELEMENT);
					docGroupElement.SetAttribute(GROUPID_ATTRIBUTE, documentType.DocGroups[i]);
					documentTypeElement.AppendChild(docGroupElement);
				}

				// Types are appended in list order, so the next LoadFrom rebuilds the list in the
				// same order.
				rootNode.AppendChild(documentTypeElement);
			}
		} // SaveTo

		/// <summary>
		/// Recursive helper method to write out the XML nodes into the new document
		/// </summary>
		/// <param name="mainDoc">The main doc.</param>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="parentElem">The parent elem.</param>
		private void WriteChildNodes(XmlDocument mainDoc, XmlNode parentNode, XmlElement parentElem)
		{
			foreach (XmlNode xThisNode in parentNode.ChildNodes)
			{
				// Any child not named #text is recreated in mainDoc as an element with the same
				// name and attributes. It is filled recursively before being appended, so the copy
				// keeps the source's nesting and sibling order.
				if (xThisNode.Name != "#text")
				{
					XmlElement xThisElem = mainDoc.CreateElement(xThisNode.Name);

					foreach (XmlAttribute nextAttr in xThisNode.Attributes)
					{
						xThisElem.SetAttribute(nextAttr.Name, nextAttr.Value);
					}
					
					WriteChildNodes(mainDoc, xThisNode, xThisElem);

					parentElem.AppendChild(xThisElem);
				}

				// Elements have a null Value, so only text-like children set the InnerText of the
				// element being built. Example: a source Cond element containing the text 5
				// becomes a Cond element whose text is 5.
				if (xThisNode.Value != null)
				{
					parentElem.InnerText = xThisNode.Value;
				}
			}
		}

		/// <summary>
		/// Return document type(s) node fragment
		/// </summary>
		/// <param name="xDoc">XmlDocument to find nodes in</param>
		/// <returns></returns>
		public override XmlElement GetFragment(XmlDocument xDoc)
		{
			// Returns the first DocumentTypes element anywhere in xDoc, or null when there is
			// none.
			return xDoc.SelectSingleNode(DOCUMENT_TYPES_QUERY) as XmlElement;
		}

		#endregion

		#region Private helper methods

		/// <summary>
		/// Called only for a setup-mode save. An inactive type becomes active when at least one of
		/// its group IDs resolves to an active group, and an active type is never switched off. IDs
		/// that yield null are skipped. Example: groups A inactive and B active give true as soon
		/// as B is reached, while groups with none active leave the type inactive.
		/// </summary>
		private void SetDocTypeActiveFromDocGroupSettings(DocumentType docType)
		{
			//We only want to check the doc group list if the doc type is not already active
			if (!docType.IsActive)
			{
				bool isActive = false;

				foreach (string docGroupID in docType.DocGroups)
				{
					DocumentGroup docGroup = this.ConfigurationMediator.DocumentGroupList[docGroupID];
					if (docGroup != null && docGroup.IsActive)
					{
						isActive = true;
						break;
					}
				}
				docType.IsActive = isActive;
			}
		}

		#endregion
	}//Class
}//namespace

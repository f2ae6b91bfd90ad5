/*
 * Rebuilds a list of document groups from the DocGroup elements under a DocumentGroups element,
 * and writes that list back in the same shape. LoadFrom clears the list before refilling it. For
 * each group it reads GroupID, Description, an Active child and the DocID of each Document child.
 * The Active state passes through the ServiceManager's shared ServiceState and an ActiveProxy on
 * load, and through an ActiveProxy's OuterXml on save. SaveTo needs exactly one DocumentGroups
 * element and replaces its whole content, while GetFragment returns the first such element.
 */
using System.Xml;
using Sage.DocumentManagement.Common;
using Sage.Xml;

namespace Sage.DocumentManagement.Business
{
    /// <summary>
    /// Class that handles persisting a service client ConfigurationMediatorList
    /// to and from an Xml section in the ConfigurationMediator.
    /// </summary>
    public class DocumentGroupPersist : ListPersist
    {
        // document groups collection xpath query
        private const string DOCUMENTGROUPS_QUERY = "//DocumentGroups";
        // document groups collection element name
        private const string DOCUMENTGROUPS_ELEMENT = "DocumentGroups";
        // document group element name
        private const string DOCGROUP_ELEMENT = "DocGroup";
        // document element name
        private const string DOCUMENT_ELEMENT = "Document";
        // attribute name for group description
        private const string DESCRIPTION_ATTRIBUTE = "Description";
        // attribute name for group id
        private const string GROUPID_ATTRIBUTE = "GroupID";
        // attribute name for doc id
        private const string DOCID_ATTRIBUTE = "DocID";
        // xpath query for document group nodes
        private const string DOC_GROUP_QUERY = "//DocumentGroups/DocGroup";
        // xpath query for document nodes
        private const string DOC_QUERY = "child::Document";
        // xpath query for active context node
        private const string ACTIVE_QUERY = "child::Active";

        /// <summary>
        /// Constructor - takes reference to service list to persist and
        /// a configuration mediator.
        /// </summary>
        /// <param name="listBase"></param>
        /// <param name="configMediator"></param>
        public DocumentGroupPersist(ListBase listBase, ConfigurationMediator configMediator) : base(listBase, configMediator) {}

        /// <summary>
        /// Populate the underlying service list from the passed Xml section.
        /// </summary>
        /// <param name="xRoot">Xml root node of the list.</param>
        public override void LoadFrom(XmlNode xRoot)
        {
            // clear the list
            this.ListBase.InnerList.Clear();

            // get all doc groups
            XmlNodeList xDocGroups = xRoot.SelectNodes(DOC_GROUP_QUERY);

            // Groups are added in document order, so list positions follow the order of DocGroup
            // elements in the XML. Each group needs an Active child, because its OuterXml is read
            // directly.
            foreach (XmlNode xDocGroup in xDocGroups)
            {
                string id = XmlHelper.GetRequiredAttribute(xDocGroup, GROUPID_ATTRIBUTE);
                string desc = XmlHelper.GetRequiredAttribute(xDocGroup, DESCRIPTION_ATTRIBUTE);

                // Active node required under DocGroup
                XmlNode xActiveNode = xDocGroup.SelectSingleNode(ACTIVE_QUERY);

                // use our service wrapper class to extract and use its IsActive property
                // setup ContextXml
                this.ServiceManager.ServiceState["ContextXml"] = xActiveNode.OuterXml;

                // use service wrapper to evaluate <Active> node
                ActiveProxy proxy = new ActiveProxy(this.ServiceManager);

                // create a new Doc group from the collected info
                DocumentGroup docGroup = new DocumentGroup(id, desc, proxy.Active);

                // get all the doc nodes
                XmlNodeList xDocuments = xDocGroup.SelectNodes(DOC_QUERY);

                // Only direct Document children count; Document elements nested deeper are skipped
                // by the child axis query.
                foreach (XmlNode xDocument in xDocuments)
                {
                    string docID = XmlHelper.GetRequiredAttribute(xDocument, DOCID_ATTRIBUTE);

                    // add documents to DocGroup
                    docGroup.AddDocumentType(docID);
                }

                // add to the underlying service list
                this.ListBase.InnerList.Add(docGroup);
            }
        }

        /// <summary>
        /// Persist the underlying service list to the passed Xml document.
        /// </summary>
        /// <param name="xDoc">The Xml document where the data in the list will be persisted to.</param>
        public override void SaveTo(XmlDocument xDoc)
        {
            // GetElementsByTagName searches the whole document, not just the root, so a
            // DocumentGroups element anywhere counts toward the single-element rule.
            XmlNodeList xDocumentGroups = xDoc.GetElementsByTagName(DOCUMENTGROUPS_ELEMENT);
            // should only be one parent element
            XmlNode xParent = xDocumentGroups.Item(0);

            // The check runs before anything is removed, so a document with zero or two
            // DocumentGroups elements is left unchanged when the exception is thrown. With exactly
            // one, RemoveAll then clears its children and attributes, so the saved list fully
            // replaces the old content.
            if (xParent == null || xDocumentGroups.Count != 1)
            {
                throw new XmlException("Missing or multiple DM configuration element(s): " + DOCUMENTGROUPS_ELEMENT);
            }

            // remove all children
            xParent.RemoveAll();

            // get an xml helper to build xml
            XmlDocumentBuilder builder = new XmlDocumentBuilder(xDoc);

            // run through list, creating new elements
            foreach (DocumentGroup docGroup in this.ListBase.InnerList)
            {
                // Each group is written as a DocGroup element with GroupID and Description
                // attributes, then its Active element, then one Document element per type.
                // LoadFrom reads Active and Document by child axis, so their order inside DocGroup
                // does not matter on reload.
                XmlNode xDocGroup = builder.CreateElement(xParent, DOCGROUP_ELEMENT);
                builder.AddAttribute(xDocGroup, GROUPID_ATTRIBUTE, docGroup.Id);
                builder.AddAttribute(xDocGroup, DESCRIPTION_ATTRIBUTE, docGroup.Description);

                // use our service wrapper to persist Active state
                ActiveProxy proxy = new ActiveProxy(docGroup.IsActive);
                // The Active XML comes as a string from the proxy and is parsed into child
                // elements of the group, rather than being built attribute by attribute.
                builder.AddElementsFromXml(xDocGroup, proxy.OuterXml);

                // Document types are written in index order from 0 to DocumentTypeCount - 1, which
                // keeps their order when the file is loaded again.
                for (int i = 0; i < docGroup.DocumentTypeCount; i++)
                {
                    XmlNode xDocNode = builder.CreateElement(xDocGroup, DOCUMENT_ELEMENT);
                    builder.AddAttribute(xDocNode, DOCID_ATTRIBUTE, docGroup.DocumentTypeId(i));
                }
            }
        }

        /// <summary>
        /// Get element fragment from a passed document. Default implementation returns the first
        /// entry in the document.
        /// </summary>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        public override XmlElement GetFragment(XmlDocument xDoc)
        {
            // return as an element node
            return xDoc.SelectSingleNode(DOCUMENTGROUPS_QUERY) as System.Xml.XmlElement;
        }
    }
}

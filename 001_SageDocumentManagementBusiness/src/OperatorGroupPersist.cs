/*
 * Keeps operator groups and their members in step between an in-memory OperatorGroupList and the
 * OperatorGroups section of an XML configuration document. LoadFrom rebuilds the list from groups
 * whose Delete attribute is false. SaveTo walks every stored Group, marks it deleted or active
 * against the list, reconciles its Operator children through ReconcileGroupMembers, and appends
 * the groups the document lacks. New member elements get their Domain from the mediator's operator
 * list at save time. Nodes are never removed, only flagged with Delete.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using Sage.Xml;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
    public class OperatorGroupPersist : ListPersist
    {		
        /// <summary>
        /// The queries start with // so they are resolved from the root of the whole document, not
        /// from the node passed to LoadFrom. ALL matches deleted groups too, while ACTIVE keeps
        /// only those whose Delete attribute is exactly false.
        /// </summary>
        const string OPERATORGROUPS_QUERY = "//OperatorGroups";
        const string ALL_OPERATORGROUP_QUERY = "//OperatorGroups/Group";
        const string ACTIVE_OPERATORGROUP_QUERY = "//OperatorGroups/Group[@Delete='false']";
        const string OPERATORCHILD_QUERY = "./Operator";
        const string OPERATORGROUPS_ELEMENT = "OperatorGroups";
        const string GROUP_ELEMENT = "Group";
        const string GROUPID_ATTRIBUTE = "GroupID";
        const string EMAIL_ATTRIBUTE = "Email";
        const string OPERATOR_ELEMENT = "Operator";
        const string LOGONID_ATTRIBUTE = "LogonID";
        const string DOMAIN_ATTRIBUTE = "Domain";
        const string DELETE_ATTRIBUTE = "Delete";

        public OperatorGroupPersist(ListBase listBase, ConfigurationMediator configMediator) : base(listBase, configMediator)
        {
        }

        public override void LoadFrom(XmlNode node)
        {
            // The list is cleared first, so a load replaces earlier contents. Groups with no
            // Delete attribute or any other value are skipped by the query.
            ListBase.InnerList.Clear();
            XPathNavigator nav = node.CreateNavigator();
            XPathNodeIterator iter = nav.Select(ACTIVE_OPERATORGROUP_QUERY);
            while (iter.MoveNext())
            {
                OperatorGroup group = new OperatorGroup(XPathHelper.GetRequiredAttribute(iter, GROUPID_ATTRIBUTE));

                //spec1590 handle older versions of the x.config where email attribute was not defined
                if (XPathHelper.AttributeExists(iter, EMAIL_ATTRIBUTE))
                {
                    group.EmailAddress = XPathHelper.GetRequiredAttribute(iter, EMAIL_ATTRIBUTE);
                }
                // Member elements need no Delete attribute: a missing one or false counts as
                // active, so an Operator element with LogonID ab and no Delete adds ab, while
                // Delete true leaves it out.
                XPathNodeIterator children = iter.Current.SelectChildren(OPERATOR_ELEMENT, "");
                while (children.MoveNext())
                {
                    string s = children.Current.GetAttribute(DELETE_ATTRIBUTE, "");
                    if (s.Length == 0 || s == "false")
                    {
                        group.AddMember(XPathHelper.GetRequiredAttribute(children, LOGONID_ATTRIBUTE));
                    }
                }
                ListBase.InnerList.Add(group);
            }
        }

        public override void SaveTo(XmlDocument xDoc)
        {
            XmlElement rootElement = xDoc.SelectSingleNode(OPERATORGROUPS_QUERY) as XmlElement;
            if (rootElement == null)
            {
                throw new XmlException(String.Format("Missing or multiple DM configuration element(s): {0}", OPERATORGROUPS_ELEMENT));
            }

            // first find existing group items and update them
            StringCollection currentGroups = new StringCollection();
            // The search covers deleted groups as well, so a group removed earlier and then
            // recreated with the same ID is revived in place with Delete false rather than added
            // twice.
            XmlNodeList groupNodes = xDoc.SelectNodes(ALL_OPERATORGROUP_QUERY);
            if (groupNodes != null)
            {
                foreach (XmlElement groupNode in groupNodes)
                {
                    string groupID = groupNode.GetAttribute(GROUPID_ATTRIBUTE);
                    currentGroups.Add(groupID.ToLower());
                    // find the matching group in the list
                    OperatorGroup n = ((OperatorGroupList) ListBase)[groupID];
                    // A stored group whose ID the list lookup does not return is flagged as
                    // deleted, and its member elements are left untouched.
                    if (n == null)
                    {
                        groupNode.SetAttribute(DELETE_ATTRIBUTE, "true");
                    }
                    else
                    {					
                        groupNode.SetAttribute(DELETE_ATTRIBUTE, "false");
                        ReconcileGroupMembers(xDoc, n, groupNode);
                        // Existing groups always get the Email attribute written, even when it is
                        // empty, whereas new groups below omit an empty one.
                        groupNode.SetAttribute(EMAIL_ATTRIBUTE, n.EmailAddress);	
                    }
                }
            }
            // now all new group items appended to configuration document
            foreach (OperatorGroup n in ListBase.InnerList)
            {
                // currentGroups holds every stored ID, deleted or not, so only groups never
                // written before reach this branch.
                if (!currentGroups.Contains(n.Name.ToLower()))
                {
                    XmlElement groupElement = xDoc.CreateElement(GROUP_ELEMENT);
                    groupElement.SetAttribute(GROUPID_ATTRIBUTE, n.Name);
                    if (n.EmailAddress.Length > 0)
                    {
                        groupElement.SetAttribute(EMAIL_ATTRIBUTE, n.EmailAddress);
                    }
                    groupElement.SetAttribute(DELETE_ATTRIBUTE, "false");
                    // Each member is written with its domain as found in the mediator's operator
                    // list at this moment.
                    for (int k=0; k < n.MemberCount; k++)
                        groupElement.AppendChild(GroupMemberBuilder(xDoc, n.GetMember(k)));

                    rootElement.AppendChild(groupElement);
                }
            }
        } 

        /// <summary>
        /// Applies the same flag-and-append scheme to one group's Operator children. Existing
        /// children are marked active or deleted by HasMember, and members with no child element
        /// yet are appended. Existing children keep their stored Domain.
        /// </summary>
        private void ReconcileGroupMembers(XmlDocument xDoc, OperatorGroup group, XmlElement groupNode)
        {
            // find existing group user items and update them
            StringCollection memberNames = new StringCollection();
            XmlNodeList operatorNodes = groupNode.SelectNodes(OPERATORCHILD_QUERY);
            if (operatorNodes != null)
            {
                foreach (XmlElement operatorNode in operatorNodes)
                {
                    string memberName = operatorNode.GetAttribute(LOGONID_ATTRIBUTE);
                    memberNames.Add(memberName.ToLower());
                    // find the matching member in the group
                    if (group.HasMember(memberName))
                    {
                        operatorNode.SetAttribute(DELETE_ATTRIBUTE, "false");
                    }
                    else
                    {
                        operatorNode.SetAttribute(DELETE_ATTRIBUTE, "true");
                    }
                }
            }
            // finally, all new group users are appended to the group which was passed in.
            foreach (string member in group.Members)
            {
                if (!memberNames.Contains(member.ToLower())) 
                {
                    groupNode.AppendChild(GroupMemberBuilder(xDoc, member)); 
                }
            }
        }
		
        private XmlElement GroupMemberBuilder(XmlDocument xDoc, string oper)
        {
            XmlElement groupUserElement = xDoc.CreateElement(OPERATOR_ELEMENT);

            groupUserElement.SetAttribute(LOGONID_ATTRIBUTE, oper);
            groupUserElement.SetAttribute(DOMAIN_ATTRIBUTE, FindOperatorDomain(oper));
            groupUserElement.SetAttribute(DELETE_ATTRIBUTE, "false");

            return groupUserElement;
        }

        /// <summary>
        /// Returns null when the document has no OperatorGroups element, because of the as cast.
        /// </summary>
        public override XmlElement GetFragment(XmlDocument xDoc)
        {
            return xDoc.SelectSingleNode(OPERATORGROUPS_QUERY) as XmlElement;
        }

        /// <summary>
        /// A linear scan returns the domain of the first operator with an equal LogonId. When none
        /// matches it returns an empty string, which then becomes an empty Domain attribute.
        /// </summary>
        private string FindOperatorDomain(string logonId)
        {
            foreach (Operator op in ConfigurationMediator.OperatorList)
            {
                if (op.LogonId == logonId)
                {
                    return op.Domain;
                }
            }
            return String.Empty;
        }

    }
}

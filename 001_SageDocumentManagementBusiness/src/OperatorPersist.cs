/*
 * Saves and restores the operator list in the Operators section of the XML configuration. LoadFrom
 * rebuilds the list from operators flagged Delete false, reading optional name, old name, e-mail
 * and domain and a Security child. SaveTo first flags every stored operator as deleted or active
 * by logon ID. It then records each listed operator's stored Name as its OldName when the name
 * changed, removes all active elements and writes the whole list back as fresh ones. Elements of
 * removed operators stay in the file with Delete true.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using Sage.Xml;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
    public class OperatorPersist : ListPersist
	{
		const string OPERATORS_ELEMENT = "Operators";
		const string OPERATORS_QUERY = "//Operators";
		const string ACTIVE_OPERATOR_QUERY = "//Operators/Operator[@Delete='false']";
		const string ALL_OPERATOR_QUERY = "//Operators/Operator";
		const string OPERATOR_ELEMENT = "Operator";
		const string LOGONID_ATTRIBUTE = "LogonID";
		const string DOMAIN_ATTRIBUTE = "Domain";
		const string DELETE_ATTRIBUTE = "Delete";
		const string NAME_ATTRIBUTE = "Name";
		const string OLD_NAME_ATTRIBUTE = "OldName";
		const string EMAIL_ATTRIBUTE = "Email";
		const string SECURITY_ELEMENT = "Security";
		const string PRIVILEGED_ATTRIBUTE = "Privileged";
		const string CONFIDENTIAL1_ATTRIBUTE = "Confidential1";
		const string CONFIDENTIAL2_ATTRIBUTE = "Confidential2";

        public OperatorPersist(ListBase listBase, ConfigurationMediator configMediator) : base(listBase, configMediator)
		{
		}

		public override void LoadFrom (XmlNode node)
		{
		    ListBase.InnerList.Clear();
		    XPathNavigator nav = node.CreateNavigator();
		    XPathNodeIterator iter = nav.Select(ACTIVE_OPERATOR_QUERY);
		    while (iter.MoveNext())
		    {
				Operator op = null;
				// When LoadServiceTargets is false, the operator starts with the domain from
				// DMSecurityHelper.GetCurrentDomain. In both cases a Domain attribute read below
				// replaces it.
				if (LoadServiceTargets)
				{
					op = new Operator(XPathHelper.GetRequiredAttribute(iter, LOGONID_ATTRIBUTE));
				}
				else
				{
					op = new Operator(XPathHelper.GetRequiredAttribute(iter, LOGONID_ATTRIBUTE), DMSecurityHelper.GetCurrentDomain());
				}

				if (XPathHelper.AttributeExists(iter, NAME_ATTRIBUTE))
				{
					op.Name = iter.Current.GetAttribute(NAME_ATTRIBUTE, "");
				}

				if (XPathHelper.AttributeExists(iter, OLD_NAME_ATTRIBUTE))
				{
					op.OldName = iter.Current.GetAttribute(OLD_NAME_ATTRIBUTE, "");
				}
				
				if (XPathHelper.AttributeExists(iter, EMAIL_ATTRIBUTE))
				{
					op.EmailAddress = iter.Current.GetAttribute(EMAIL_ATTRIBUTE, "");
				}

				if (XPathHelper.AttributeExists(iter, DOMAIN_ATTRIBUTE))
				{
					op.Domain = iter.Current.GetAttribute(DOMAIN_ATTRIBUTE, "");
				}

				// Only the first Security child is read, and all three flags are then required.
				// XmlConvert.ToBoolean accepts true, false, 1 or 0 and throws a FormatException on
				// anything else. Without a Security child the flags keep whatever the Operator
				// constructor gave them.
				XPathNodeIterator children = iter.Current.SelectChildren(SECURITY_ELEMENT, "");
				if (children.MoveNext())
				{
					op.IsPrivileged = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(children, PRIVILEGED_ATTRIBUTE));
					op.IsConfidentialOne = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(children, CONFIDENTIAL1_ATTRIBUTE));
					op.IsConfidentialTwo = XmlConvert.ToBoolean(XPathHelper.GetRequiredAttribute(children, CONFIDENTIAL2_ATTRIBUTE));
				}

				ListBase.InnerList.Add(op);
			}
		}

		public override void SaveTo(XmlDocument xDoc) 
		{
			XmlElement operators = xDoc.SelectSingleNode(OPERATORS_QUERY) as XmlElement;
			if (operators == null)
			{
				throw new XmlException(String.Format("Missing or multiple DM configuration element(s): {0}", OPERATORS_ELEMENT));
			}
			
			XmlNodeList opers = xDoc.SelectNodes(ALL_OPERATOR_QUERY);	
			if (opers != null)
			{
				foreach (XmlElement operNode in opers)
				{
					string logonId = operNode.GetAttribute(LOGONID_ATTRIBUTE);
					// Deletion is decided by logon ID alone, through the list's Contains.
					if (!((OperatorList)ListBase).Contains(logonId))
					{
						operNode.SetAttribute(DELETE_ATTRIBUTE, "true");
					}
					else
					{					
						operNode.SetAttribute(DELETE_ATTRIBUTE, "false");
					}
				}
			}
			// before writing everything back out, discover old names
			// first, find all the names that have gone away from the persisted operators
			foreach (Operator op in ListBase.InnerList)
			{
				// This must run before the active elements are removed, since it reads the Name
				// still stored for the operator, matched on logon ID and domain. Example: a stored
				// Name of J Smith and a current Name of John Smith give OldName J Smith. Equal
				// names clear OldName, and no matching element or no Name attribute leaves OldName
				// as it was.
				XmlNode operNode = FindOperatorNode(operators, op.LogonId, op.Domain);

				if (operNode != null && XmlHelper.AttributeExists(operNode, NAME_ATTRIBUTE))
				{
					string formerName = operNode.Attributes[NAME_ATTRIBUTE].Value;
					if (formerName != null)
					{
						if (formerName == op.Name)
							op.OldName = "";
						else
							op.OldName = formerName;
					}
				}
			}

			// remove all existing active oper items
			opers = xDoc.SelectNodes(ACTIVE_OPERATOR_QUERY);
			// Removal runs from the last index down, so taking a node out never shifts the ones
			// still to be visited. Elements flagged true above are not matched and stay.
			for (int k=opers.Count-1; k >= 0; k--)
			{
				XmlNode operNode = opers[k];
				operNode.ParentNode.RemoveChild(operNode);
			}

			// now append all oper items
			foreach (Operator op in ListBase.InnerList)
			{
				XmlElement operElement = xDoc.CreateElement(OPERATOR_ELEMENT);
				operElement.SetAttribute(LOGONID_ATTRIBUTE, "", op.LogonId);
				if (op.Name.Length > 0)
				{
					operElement.SetAttribute(NAME_ATTRIBUTE, "", op.Name);
				}
				// OldName is always written, as an empty string when unset, while Name, Email and
				// Domain are written only when not empty.
				if (op.OldName == null)
				{
					op.OldName = "";
				}
				operElement.SetAttribute(OLD_NAME_ATTRIBUTE, "", op.OldName);
				if (op.EmailAddress.Length > 0)
				{
					operElement.SetAttribute(EMAIL_ATTRIBUTE, "", op.EmailAddress);
				}
				if (op.Domain.Length > 0)
				{
					operElement.SetAttribute(DOMAIN_ATTRIBUTE, "", op.Domain);
				}
				operElement.SetAttribute(DELETE_ATTRIBUTE, "", "false");
				// The Security element is written only when at least one flag is true, so an
				// operator with all three false is loaded back without a Security child.
				if (op.IsPrivileged || op.IsConfidentialOne || op.IsConfidentialTwo)
				{
					XmlElement securityElement = xDoc.CreateElement(SECURITY_ELEMENT);
					securityElement.SetAttribute(PRIVILEGED_ATTRIBUTE, XmlConvert.ToString(op.IsPrivileged));
					securityElement.SetAttribute(CONFIDENTIAL1_ATTRIBUTE, XmlConvert.ToString(op.IsConfidentialOne));
					securityElement.SetAttribute(CONFIDENTIAL2_ATTRIBUTE, XmlConvert.ToString(op.IsConfidentialTwo));
					operElement.AppendChild(securityElement);
				}
				operators.AppendChild(operElement);
			}
		}

		/// <summary>
		/// Scans only the direct children of the Operators element and returns the first Operator
		/// element whose LogonID and Domain both equal the given values, with a null value compared
		/// as empty. An element lacking LogonID never matches; a missing Domain compares as empty.
		/// </summary>
		private static XmlNode FindOperatorNode(XmlElement operators, string logonId, string domain)
		{
			foreach (XmlNode child in operators.ChildNodes)
			{
				XmlElement candidate = child as XmlElement;
				if (candidate != null && candidate.Name == OPERATOR_ELEMENT
					&& candidate.HasAttribute(LOGONID_ATTRIBUTE) && candidate.GetAttribute(LOGONID_ATTRIBUTE) == (logonId ?? "")
					&& candidate.GetAttribute(DOMAIN_ATTRIBUTE) == (domain ?? ""))
				{
					return candidate;
				}
			}
			return null;
		}

		public override XmlElement GetFragment(XmlDocument xDoc)
		{
			return xDoc.SelectSingleNode(OPERATORS_QUERY) as XmlElement; 
		}
	}
}

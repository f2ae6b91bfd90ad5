using System;
using Cypress.DVA;
using System.IO;
using Sage.Diagnostics;
using Sage.Xml;
using System.Xml;
using System.Text;

namespace Sage.DocumentManagement.Common
{
	public class CypressDVAAdapterResources : CypressDVAAdapterBase
	{
		#region Constructors

		public CypressDVAAdapterResources()
		{
		}

		#endregion

		#region Public virtual methods

		public virtual void Import(
			string				XMLFileName,
			DVAImportTypes		ImportType,
			string				LogFileName				)
		{
				_oDVA.Import(	XMLFileName, 
						(int)ImportType, 
						LogFileName); 
		}

		public virtual string Export(
			DVAExportTypes		exportType,
			string 			resourceName,
			string 			exportDir		)
		{
			_oDVA.Export((int)exportType, resourceName, exportDir);

			// return the filename of the document based on the exportType parameter exportDir path and export filename
			String		xmlFileName = CypressDVAAdapterResources.GetFileNameForExportType(exportType);
			return String.Format("{0}\\{1}", exportDir, xmlFileName);
		}

		#endregion

		public static string GetFileNameForExportType(DVAExportTypes exportType)
		{
			switch (exportType)
			{
				case DVAExportTypes.Banner:
					return CypressImportXMLHelper.EXPORT_BANNERS_FILENAME;

				case DVAExportTypes.Bundle:
					return CypressImportXMLHelper.EXPORT_BUNDLES_FILENAME;

				case DVAExportTypes.Device:
					return CypressImportXMLHelper.EXPORT_DEVICES_FILENAME;

				case DVAExportTypes.DV_Param:
					return CypressImportXMLHelper.EXPORT_DVPARMS_FILENAME;

				case DVAExportTypes.Format:
					return CypressImportXMLHelper.EXPORT_FORMATS_FILENAME;

				case DVAExportTypes.Imaging:
					return CypressImportXMLHelper.EXPORT_IMAGING_FILENAME;

				case DVAExportTypes.Index:
					return CypressImportXMLHelper.EXPORT_IDXS_FILENAME;

				case DVAExportTypes.RDM_Group:
					return CypressImportXMLHelper.EXPORT_RDMGROUPS_FILENAME;

				case DVAExportTypes.Recipient:
					return CypressImportXMLHelper.EXPORT_AB_FILENAME;

				case DVAExportTypes.Region:
					return CypressImportXMLHelper.EXPORT_REGIONS_FILENAME;

				case DVAExportTypes.Role:
					return CypressImportXMLHelper.EXPORT_ROLES_FILENAME;

				case DVAExportTypes.Stock:
					return CypressImportXMLHelper.EXPORT_STOCKS_FILENAME;

				case DVAExportTypes.Stock_Sub:
					return CypressImportXMLHelper.EXPORT_STOCKSUBS_FILENAME;
			}

			return "";
		}

		#region Public indexes related methods

		public void RemoveIndexesSchemaFromDV(DVRemoveIndexCollection idxNamesToRemove)
		{
			//if empty or null parameter just return
			if ((idxNamesToRemove == null) || (idxNamesToRemove.Count == 0))
				return;

			//create the XML document that will serve as the import file
			XmlDocument xmldoc = new XmlDocument();
			XmlDocumentBuilder docBuilder = new XmlDocumentBuilder(xmldoc);
			XmlNode rootNode 
				= CypressImportXMLHelper.CreateDVRoot( docBuilder, _dvName );

			//create the delete list and its elements
			XmlNode deleteList = docBuilder.CreateElement (rootNode, CypressImportXMLHelper.ELEM_DELETE_LIST);
			foreach(string idxName in idxNamesToRemove)
			{
				XmlNode idxNode = docBuilder.CreateElement(deleteList, CypressImportXMLHelper.ATTR_IDX);
				docBuilder.AddAttribute(idxNode, CypressImportXMLHelper.ATTR_OBJ_NAME, idxName);
			}
				
			//do the import
			string xmlFilePath = string.Format("{0}IndexesToRemove.xml", ServerLocator.ServerTempFolderPath);
			ImportXml( xmldoc, xmlFilePath, DVAImportTypes.Delete,
					"Index_Delete.log");
		}

		public void RenameIndexesSchemaInDV(
			StringPairCollection idxNamesToRename)
		{
			//if empty or null parameter just return
			if ((idxNamesToRename == null) || (idxNamesToRename.Count == 0))
				return;

			//create the XML document that will serve as the import file
			XmlDocument xmldoc = new XmlDocument();
			XmlDocumentBuilder docBuilder = new XmlDocumentBuilder(xmldoc);
			XmlNode rootNode 
				= CypressImportXMLHelper.CreateDVRoot( docBuilder, _dvName );

			//create the rename list and its elements
			XmlNode	renameList  = docBuilder.CreateElement(rootNode, 
				CypressImportXMLHelper.ELEM_RENAME_LIST);
			foreach(StringPair pair in idxNamesToRename)
			{
				XmlNode renameNode = docBuilder.CreateElement(renameList, CypressImportXMLHelper.ATTR_IDX);
				docBuilder.AddAttribute(renameNode, 
					CypressImportXMLHelper.ATTR_OBJ_NAME, pair.StringOne);
				docBuilder.AddAttribute(renameNode, 
					CypressImportXMLHelper.ATTR_NEW_NAME, pair.StringTwo);
			}
				
			//do the import
			string xmlFilePath = 
				string.Format("{0}IndexesToRename.xml", ServerLocator.ServerTempFolderPath);
			ImportXml( xmldoc, xmlFilePath, DVAImportTypes.Rename, "Index_Rename.log");
		}

		public void AddIndexesSchemaToDV(DVIndexesCollection idxs)
		{
			//if empty or null parameter just return
			if ((idxs == null) || (idxs.Count == 0))
				return;

			XmlDocument			xmldoc = new XmlDocument();
			XmlDocumentBuilder	docBuilder = new XmlDocumentBuilder(xmldoc);
			// create the structure to hold the indexes
			XmlNode				rootNode = CypressImportXMLHelper.CreateDVRoot( docBuilder, _dvName );
			XmlNode				idxList  = docBuilder.CreateElement(rootNode, 
				CypressImportXMLHelper.ELEM_INDEX_LIST);

			XmlNode description, lengthNode, idxNode, idxTypeNode, securityNode, 
				roleNode, folderMaskNode;

			// loop on indexes translating each one to Cypress indexes and creating the needed XML objects
			foreach(DVIndex currIdx in idxs.Values)
			{
				// index node
				idxNode = docBuilder.CreateElement(idxList, 
					CypressImportXMLHelper.ATTR_IDX);
				docBuilder.AddAttribute(idxNode, CypressImportXMLHelper.ATTR_OBJ_NAME, 
					currIdx.Id);
				
				// index type node
				idxTypeNode = docBuilder.CreateElement(idxNode, 
					CypressImportXMLHelper.ELEM_IDX_TYPE);
				idxTypeNode.InnerXml = DVIndex.GetIndexTypeStringForEnum(currIdx.Type);

				// index length node
				if (currIdx.Type == DVIndexType.Text)
				{
					lengthNode = docBuilder.CreateElement(idxNode, 
						CypressImportXMLHelper.ELEM_IDX_LENGTH);
					lengthNode.InnerXml = currIdx.Length.ToString();
				}

				// folder mask node
				folderMaskNode = docBuilder.CreateElement(idxNode, 
					CypressImportXMLHelper.ELEM_IDX_FOLDERMASK);
				docBuilder.AddAttribute( folderMaskNode, 
					CypressImportXMLHelper.ATTR_IDX_DISPLAY_VAL_AS_KB, "true");
				docBuilder.AddAttribute( folderMaskNode, 
					CypressImportXMLHelper.ATTR_IDX_DISPLAY_VAL_AS_SUB, "true");

				// description node
				description = docBuilder.CreateElement(idxNode, 
					CypressImportXMLHelper.ELEM_IDX_DESCRIPTION);
				// make sure the description is properly escaped for invalid XML chars
				description.InnerXml = XmlStringEscape.Escape(currIdx.Description);

				// set security for the index:  the DMUser role
				securityNode = docBuilder.CreateElement(idxNode, 
					CypressImportXMLHelper.ELEM_SECURITY);
				roleNode = docBuilder.CreateElement(securityNode, 
					CypressImportXMLHelper.ELEM_ROLE);
				docBuilder.AddAttribute( roleNode, 
					CypressImportXMLHelper.ATTR_OBJ_NAME, 
					CypressImportXMLHelper.VAL_ROLE_DMUSER);
				docBuilder.AddAttribute( roleNode,
					CypressImportXMLHelper.ATTR_ROOT_DV, _dvName);
				docBuilder.AddAttribute(roleNode, 
					CypressImportXMLHelper.ATTR_PERMISSION, 
					CypressImportXMLHelper.VAL_IDX_PERM_READ_WRITE);
			}

			//import the indexes
			String xmlFilePath = String.Format("{0}IndexesToAdd.xml", 
				ServerLocator.ServerTempFolderPath);
			ImportXml( xmldoc, xmlFilePath, DVAImportTypes.Replace, "Indexes_Add.log");
		}


		public DVIndexesCollection GetIndexesSchemaFromDV()
		{
			DVIndexesCollection		indexes = new DVIndexesCollection();

			string	indexesPath = "";
			try
			{
				Export(DVAExportTypes.Index, "", 
					ServerLocator.ServerTempFolderPath);

				indexesPath = string.Format("{0}{1}", 
					ServerLocator.ServerTempFolderPath, 
					CypressImportXMLHelper.EXPORT_IDXS_FILENAME);
				XmlDocument dvIdxDoc = new XmlDocument();
				dvIdxDoc.Load(indexesPath);
				string idxs_path = string.Format("{0}/{1}/{2}",
					CypressImportXMLHelper.ATTR_ROOT_DV_SETTINGS, 
					CypressImportXMLHelper.ELEM_INDEX_LIST, 
					CypressImportXMLHelper.ATTR_IDX);
				XmlNodeList	idxsElems = dvIdxDoc.SelectNodes(idxs_path);

				string indexName;
				XmlNode indexTypeNode, indexLengthNode, descriptionNode;
				DVIndexType indexType;
				int indexLength;
				string description;

				foreach (XmlNode idxElem in idxsElems)
				{
					indexName = idxElem.Attributes[CypressImportXMLHelper.ATTR_OBJ_NAME].Value;
					
					//get the index type
					indexTypeNode = idxElem.SelectSingleNode(
						string.Format("./{0}", CypressImportXMLHelper.ELEM_IDX_TYPE));
					// this is a design time index
					if (indexTypeNode == null)
					{
						continue;
					}
					indexType = DVIndex.GetEnumForIndexTypeString(indexTypeNode.InnerXml);

					// default the index length
					indexLength = 0;
					indexLengthNode = idxElem.SelectSingleNode("length");
					if (indexLengthNode != null)
					{
						indexLength = Convert.ToInt32(indexLengthNode.InnerXml);
					}

					// default the description
					description = "";
					descriptionNode = idxElem.SelectSingleNode("description");
					if (descriptionNode != null)
					{
						description = descriptionNode.InnerText;
					}
					DVIndex dvIdx = new DVIndex(indexName, indexType, description, indexLength);
					indexes.Add(indexName, dvIdx);
				}
			}
			finally
			{
				// delete the temp file
				if ((indexesPath != "") && File.Exists(indexesPath))
				{
                    File.Delete(indexesPath);
				}
			}

			return indexes;
		}

		#endregion
		
		#region Catalog roles methods

		/// <summary>
		/// Creates a set of specified Cypress Roles.
		/// </summary>
		/// <param name="rolesToSet">Collection of string-v-CypressRole objects to set.</param>
		public void AddRolesToDV(CypressRoles rolesToSet)
		{
			//if empty or null parameter just return
			if ((rolesToSet == null) || (rolesToSet.Count == 0))
				return;

			//create the sceleton
			XmlDocument xmldoc = new XmlDocument();
			XmlDocumentBuilder docBuilder = new XmlDocumentBuilder(xmldoc);
			XmlNode rootNode = CypressImportXMLHelper.CreateDVRoot( docBuilder, _dvName );
			XmlNode roleList = docBuilder.CreateElement(rootNode, 
					CypressImportXMLHelper.ELEM_ROLE_LIST);

			//loop on roles and create the roles
			foreach(string roleName in rolesToSet.Keys)
			{
				CypressRole currRole = (CypressRole)rolesToSet[roleName];
				XmlNode roleNode = docBuilder.CreateElement(roleList, 
						CypressImportXMLHelper.ELEM_ROLE);
				docBuilder.AddAttribute(roleNode, CypressImportXMLHelper.ATTR_OBJ_NAME,
					currRole.Name);
				XmlNode  roleTypeNode = docBuilder.CreateElement(roleNode, 
							CypressImportXMLHelper.ELEM_ROLE_TYPE);
				roleTypeNode.InnerXml = 
					CypressRole.GetRoleTypeAsStringForEnum(currRole.Type);
				CreateCypressUsersRoleNode(	docBuilder, 
								roleNode, 
								CypressImportXMLHelper.ELEM_MEMBERS,  
								currRole.MemberList);
				CreateCypressUsersRoleNode(	docBuilder, 
								roleNode, 
								CypressImportXMLHelper.ELEM_SECURITY, 
								currRole.SecurityList);
			}

			//write out and import
			string xmlFilePath = string.Format("{0}RolesToAdd.xml", 
					ServerLocator.ServerTempFolderPath);
			ImportXml( 	xmldoc, 
					xmlFilePath, 
					DVAImportTypes.Replace, 
					"Roles_Add.log"  );
		}

		/// <summary>
		/// Collection of all roles available in the DocuVault in which the resource
		/// class was initialized.  
		/// </summary>
		/// <returns>
		/// A map of CypressRole objects, with role names as keys.
		/// All roles in the DocuVault will be included in the returned collection.
		/// </returns>
		public CypressRoles GetRolesFromDV()
		{
			CypressRoles		roleList = new CypressRoles();
			string	rolesPath = "";
			try
			{
				Export(	DVAExportTypes.Role, "", 
					ServerLocator.ServerTempFolderPath);
				//access the file
				rolesPath = string.Format("{0}{1}",
					ServerLocator.ServerTempFolderPath, 
					CypressImportXMLHelper.EXPORT_ROLES_FILENAME);
				XmlDocument dvRolesDoc = new XmlDocument();
				dvRolesDoc.Load(rolesPath);
				string roles_path = string.Format("{0}/{1}/{2}",
					CypressImportXMLHelper.ATTR_ROOT_DV_SETTINGS, 
					CypressImportXMLHelper.ELEM_ROLE_LIST, 
					CypressImportXMLHelper.ELEM_ROLE);
				XmlNodeList	rolesElems = dvRolesDoc.SelectNodes(roles_path);

				foreach (XmlNode roleElem in rolesElems)
				{
					//parse a single role
					string roleName = roleElem.Attributes[CypressImportXMLHelper.ATTR_OBJ_NAME].Value;
					
					//get the role type
					XmlNode roleTypeNode = roleElem.SelectSingleNode(
						string.Format("./{0}", CypressImportXMLHelper.ELEM_ROLE_TYPE));
					if (roleTypeNode == null)
					{
						break;
					}
					CypressRoleType roleType = 
						CypressRole.GetRoleTypeAsEnumForString(roleTypeNode.InnerXml);

					CypressUserListMembers roleMembers = new CypressUserListMembers();
					PopulateCypressUsersFromRoleNode(	roleElem, 
						CypressImportXMLHelper.ELEM_MEMBERS, 
						roleMembers);
					CypressUserListSecurity roleSecurity = new CypressUserListSecurity();
					PopulateCypressUsersFromRoleNode(	roleElem, 
						CypressImportXMLHelper.ELEM_SECURITY, 
						roleSecurity);
					roleList[roleName] = new CypressRole(	roleName, roleType, 
						roleMembers, roleSecurity);
				}
			}
			finally
			{
				// delete the temp file
				if (rolesPath.Length > 0 && File.Exists(rolesPath))
				{
					File.Delete(rolesPath);
				}
			}

			return roleList;
		}

		/// <summary>
		/// Removes specified roles from the Cypress catalog.
		/// Roles that do not exist in the catalog are ignored.
		/// </summary>
		/// <param name="rolesToRemove">Roles to remove.</param>
		public void RemoveRolesFromDV(CypressRoles rolesToRemove)
		{
			//if empty or null parameter just return
			if ((rolesToRemove == null) || (rolesToRemove.Count == 0))
				return;

			//create the sceleton
			XmlDocument xmldoc = new XmlDocument();
			XmlDocumentBuilder docBuilder = new XmlDocumentBuilder(xmldoc);
			XmlNode rootNode 
				= CypressImportXMLHelper.CreateDVRoot( docBuilder, _dvName );
			XmlNode deleteList = docBuilder.CreateElement(rootNode, 
				CypressImportXMLHelper.ELEM_DELETE_LIST);

			//loop on roles and create the roles
			foreach(string roleName in rolesToRemove.Keys)
			{
				XmlNode roleNode = docBuilder.CreateElement(deleteList, 
					CypressImportXMLHelper.ELEM_ROLE);
				docBuilder.AddAttribute(roleNode, 
					CypressImportXMLHelper.ATTR_OBJ_NAME, roleName);
			}

			//write out and import
			string xmlFilePath = string.Format("{0}RolesToRemove.xml", 
					ServerLocator.ServerTempFolderPath);
			ImportXml( xmldoc, xmlFilePath, 
				DVAImportTypes.Delete, "Roles_Delete.log");
		}

		/// <summary>
		/// Adds a specified User to a specified Role in the catalog.
		/// </summary>
		/// <param name="allRolesInDV">A map of string-to-CypressRole objects.  The map contains all 
		/// of the roles currently in the DocuVault.</param>
		/// <param name="roleNameToAddTo">Name of the Role into which the user is being added.</param>
		/// <param name="userToAdd">CypressUser object representing the user being added.</param>
		public void AddUserToRoleInDV(CypressRoles allRolesInDV, 
			string roleNameToAddTo, CypressUser userToAdd) 
		{
			ArgumentValidator.ValidateNonNullReference( userToAdd, 
				"userToAdd", 
				"CypressDVAAdapterResources::AddUserToRoleInDV");
			ArgumentValidator.ValidateNonEmptyString( roleNameToAddTo, 
				"roleNameToAddTo", 
				"CypressDVAAdapterResources::AddUserToRoleInDV");
			ArgumentValidator.ValidateNonNullReference( allRolesInDV, 
				"allRolesInDV", 
				"CypressDVAAdapterResources::AddUserToRoleInDV");

			if (allRolesInDV.Count == 0) 
			{
				throw new ArgumentException("In CypressDVAAdapter::AddUserToRoleInDV, empty Role list passed in.");
			}

			CypressRole roleToAddTo = 
				(CypressRole)allRolesInDV[roleNameToAddTo];
			if (roleToAddTo == null) 
			{
				throw new ArgumentException(
					string.Format("Specified role name passed to CypressDVAAdapterResources::AddUserToRoleInDV does not exist:  {0}.", roleNameToAddTo));
			}
			CypressUserListMembers currentMemberList = roleToAddTo.MemberList;
			if (currentMemberList.Contains(userToAdd)) 
			{
				return;
			}
			else 
			{
				currentMemberList.Add(userToAdd);
				this.AddRolesToDV(allRolesInDV);
			}
		}
	
		/// <summary>
		/// Removes a specified user from a specified catalog role.
		/// </summary>
		/// <param name="allRolesInDV">A map of string-to-CypressRole objects.  The map contains all 
		/// of the roles currently in the DocuVault.</param>
		/// <param name="roleNameToRemoveFrom">Name of the Role the user will be removed from.</param>
		/// <param name="userToRemove">CypressUser object representing the user to be removed.</param>
		public void RemoveUserFromRoleInDV(CypressRoles allRolesInDV, 
			string roleNameToRemoveFrom, CypressUser userToRemove)
		{
			ArgumentValidator.ValidateNonNullReference( userToRemove, 
				"userToRemove", 
				"CypressDVAAdapterResources::RemoveUserFromRoleInDV");
			ArgumentValidator.ValidateNonEmptyString( roleNameToRemoveFrom, 
				"roleNameToAddTo", 
				"CypressDVAAdapterResources::RemoveUserFromRoleInDV");
			ArgumentValidator.ValidateNonNullReference( allRolesInDV, 
				"allRolesInDV", 
				"CypressDVAAdapterResources::RemoveUserFromRoleInDV");

			if (allRolesInDV.Count == 0) 
			{
				throw new ArgumentException("In CypressDVAAdapter::RemoveUserFromRoleInDV, empty Role list passed in.");
			}

			CypressRole roleToRemoveFrom = 
				(CypressRole)allRolesInDV[roleNameToRemoveFrom];
			if (roleToRemoveFrom == null) 
			{
				throw new ArgumentException(
					string.Format("Specified role name passed to CypressDVAAdapterResources::RemoveUserFromRoleInDV does not exist:  {0}.", roleNameToRemoveFrom));
			}
			CypressUserListMembers currentMemberList = roleToRemoveFrom.MemberList;
			if (!currentMemberList.Contains(userToRemove)) 
			{
				return;
			}
			else 
			{
				currentMemberList.Remove(userToRemove);
				this.AddRolesToDV(allRolesInDV);
			}
		}

		/// <summary>
		/// Determines wheterh a user is in a given DV role.
		/// </summary>
		/// <param name="rolesToCheck">Roles in the DocuVault.</param>
		/// <param name="roleNameToCheck">Name of the Role to check.</param>
		/// <param name="userToCheck">CypressUser object.  The current user should be passed in.</param>
		/// <returns>True if the user is in the role, False otherwise.</returns>
		public static bool IsUserInRoleInDV(CypressRoles rolesToCheck, 
			string roleNameToCheck, CypressUser userToCheck)
		{
			ArgumentValidator.ValidateNonNullReference(rolesToCheck, 
				"rolesToCheck", 
				"CypressDVAAdapterResources::IsUserInRoleInDV");
			ArgumentValidator.ValidateNonNullReference(userToCheck, 
				"userToCheck", 
				"CypressDVAAdapterResources::IsUserInRoleInDV");
			ArgumentValidator.ValidateNonEmptyString(	roleNameToCheck, 
				"roleNameToCheck", 
				"CypressDVAAdapterResources::IsUserInRoleInDV");

			if ((rolesToCheck == null) || (rolesToCheck.Count == 0)) 
			{
				throw new ArgumentException("In CypressDVAAdapter::IsUserInRoleInDV, empty Role list passed in.");
			}

			CypressRole roleToCheck = (CypressRole)rolesToCheck[roleNameToCheck];
			if (roleToCheck == null) 
			{
				throw new ArgumentException(
					string.Format("Specified role name passed to CypressDVAAdapterResources::IsUserInRoleInDV does not exist:  {0}.", 
					roleNameToCheck));
			}
			
			CypressUserListMembers memberList = roleToCheck.MemberList;

			if ((memberList == null) || (memberList.Count == 0))
			{
				return false;
			}
			return memberList.Contains(userToCheck);
		}

		public static bool IsCurrentUserInRole(CypressRoles rolesToCheck, string roleName)
		{
			//validate parms
			ArgumentValidator.ValidateNonEmptyString(	roleName, "roleName", 
				"CypressDVAAdapterResources::IsUserInRoleInDV");
			ArgumentValidator.ValidateNonNullReference(rolesToCheck, "rolesToCheck", 
				"CypressDVAAdapterResources::IsUserInRoleInDV");

			//throw error if there are no roles
			if ((rolesToCheck == null) || (rolesToCheck.Count == 0)) 
			{
				throw new ArgumentException("In CypressDVAAdapter::IsCurrentUserInRole, empty Role list passed in.");
			}

			//get the domain and user names
			CypressUser	CypressUser = new CypressUser( DMSecurityHelper.GetCurrentDomain(), DMSecurityHelper.GetCurrentUserName(), "");

			//check
			return CypressDVAAdapterResources.IsUserInRoleInDV(rolesToCheck, roleName, CypressUser);
		}

		#endregion

		#region DVParams Methods
		/// <summary>
		/// Change the MaximumDVHits value in DVParams.
		/// </summary>
		/// <param name="newMax">the new value</param>
		public static void ChangeMaxDVHits(int newMax) 
		{
			string tempFilePath = System.IO.Path.GetTempFileName();
			string tempFileName = System.IO.Path.GetFileNameWithoutExtension(tempFilePath); 
			string xmlFileName = String.Format("{0}{1}.xml", System.IO.Path.GetTempPath(), tempFileName);
			string logFileName = String.Format("{0}{1}.log", System.IO.Path.GetTempPath(), tempFileName);
			CypressDVAAdapterResources.CreateMaxHitsXml(xmlFileName, newMax);
			
			//import the xml file
			CypressDVAAdapterResources	myCypDVAResources = new CypressDVAAdapterResources();
			try
			{
				myCypDVAResources.Connect();
				myCypDVAResources.Import(xmlFileName, DVAImportTypes.Replace, logFileName);
			}
			finally
			{
				if (File.Exists(xmlFileName))
				{
					File.Delete(xmlFileName);
				}
				if (File.Exists(tempFilePath))
				{
					File.Delete(tempFilePath);
				}
				myCypDVAResources.Disconnect();
			}
		}
		#endregion

		#region Private Xml writing/parsing methods

		private static void CreateMaxHitsXml(string xmlFileNameAndPath, int newMax)
		{
			XmlTextWriter tw = new XmlTextWriter(xmlFileNameAndPath, System.Text.Encoding.ASCII);

			tw.WriteStartElement("docuvault_settings");
			tw.WriteAttributeString("docuvault_name", "DocuVault");

			tw.WriteStartElement("parameter_list");

			tw.WriteStartElement("view");

			tw.WriteStartElement("web");

			tw.WriteAttributeString("max_document_hits", newMax.ToString());

			tw.WriteEndElement();	// web

			tw.WriteEndElement();	// view

			tw.WriteEndElement();	// parameter_list

			tw.WriteEndElement();	// docuvault_settings

			tw.Close();
		}

		/// <summary>
		/// Populates a CypressUserList object (member or security list) from
		/// an XmlNode object (a specific role) and a string.  Each node having the
		/// supplied string in the /parent::role/'roleListName'/user tag
		/// will be considered a member of the cypressUserList.  Members
		/// of the cypressUserList will be replaced by the members found in the
		/// parent::role/'roleListName'/user nodes.
		/// </summary>
		/// <param name="nodeRole">A role node (parent node).</param>
		/// <param name="roleListName">The type of user list we're populating.</param>
		/// <param name="cypressUserList">The populated Cypress user list.</param>
		private void PopulateCypressUsersFromRoleNode(XmlNode nodeRole, 
			string roleListName, CypressUserList cypressUserList)
		{
			//get the users in the system
			XmlNode nodeList  = nodeRole.SelectSingleNode(
				string.Format("./{0}", roleListName));
			//if there is something to add
			if (nodeList != null)
			{
				//Add the new users
				XmlNodeList memberElems = nodeList.SelectNodes( 
					string.Format("./{0}", CypressImportXMLHelper.ELEM_USER));
				foreach (XmlNode memberElem in memberElems)
				{
					string domain = "";
					if (XmlHelper.AttributeExists(memberElem, CypressImportXMLHelper.ATTR_DOMAIN_NAME))
					{
						domain = memberElem.Attributes[CypressImportXMLHelper.ATTR_DOMAIN_NAME].Value;
					}
					
					string account = "";
					if (XmlHelper.AttributeExists(memberElem, CypressImportXMLHelper.ATTR_ACCOUNT_NAME))
					{
						account = memberElem.Attributes[CypressImportXMLHelper.ATTR_ACCOUNT_NAME].Value;
					}

					string permission = "";
					if (XmlHelper.AttributeExists(memberElem, CypressImportXMLHelper.ATTR_PERMISSION))
					{
						permission = memberElem.Attributes[CypressImportXMLHelper.ATTR_PERMISSION].Value; 
					}

					cypressUserList.Add(new CypressUser( domain, account, permission));
				}
			}
		}

		private void CreateCypressUsersRoleNode(XmlDocumentBuilder	docBuilder, 
			XmlNode nodeRole, string userListRoleName, 
			CypressUserList cypressUserList)
		{
			XmlNode  memberList = docBuilder.CreateElement(nodeRole, 
				userListRoleName);
			foreach (CypressUser currUser in cypressUserList )
			{
				XmlNode memberNode = docBuilder.CreateElement(memberList, 
					CypressImportXMLHelper.ELEM_USER);
				if (currUser.DomainName != "")
				{
					docBuilder.AddAttribute(memberNode, 
						CypressImportXMLHelper.ATTR_DOMAIN_NAME, currUser.DomainName);
				}
				docBuilder.AddAttribute(memberNode, 
					CypressImportXMLHelper.ATTR_ACCOUNT_NAME, currUser.AccountName);
				docBuilder.AddAttribute(memberNode, 
					CypressImportXMLHelper.ATTR_PERMISSION, currUser.Permissions);
			}
		}
		#endregion

		#region Import XML Helper Methods
		private void ImportXml(XmlDocument doc, string xmlFileName, 
			DVAImportTypes importType, string logFileName)
		{
			if (File.Exists(xmlFileName))
			{
				File.Delete(xmlFileName);
			}
			doc.Save(xmlFileName);
			Import(	xmlFileName, importType,
				logFileName);
		}
		#endregion
	}
}

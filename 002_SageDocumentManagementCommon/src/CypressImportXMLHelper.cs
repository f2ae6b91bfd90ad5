/*
 * Holds the element and attribute names of the DocuVault settings XML, shared by the adapter code
 * that builds import files and the code that reads exported files with XPath. CreateDVRoot starts
 * every import document the adapter builds: a docuvault_settings element carrying the vault name,
 * beneath which callers add one list element such as index_list, role_list, delete_obj_list or
 * rename_obj_list.
 */
using Sage.Diagnostics;
using Sage.Xml;
using System.Xml;

namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// Class used for translating DM objects to XML files for import in DocuVault
	/// and back. For all import, export methods, the actual call to DVA is left 
	/// to the resource being called here.
	/// </summary>
	public class CypressImportXMLHelper
	{
		#region constants
		// XML tags

		//action elements
		public const string ELEM_DELETE_LIST = "delete_obj_list";
		/// <summary>
		/// Each child of the rename list is an index element with obj_name for the current name and
		/// new_name for the replacement.
		/// </summary>
		public const string ELEM_RENAME_LIST = "rename_obj_list";

		//import types
		public const string ELEM_INDEX_LIST = "index_list";
		public const string ELEM_ROLE_LIST = "role_list";

		//index elements
		public const string ATTR_IDX = "index";
		public const string ATTR_OBJ_NAME = "obj_name";
		public const string ATTR_NEW_NAME = "new_name";

		/// <summary>
		/// Index type text goes inside this element; readers of exported indexes skip any index
		/// lacking it.
		/// </summary>
		public const string ELEM_IDX_TYPE = "inx_type";

		public const string ELEM_IDX_LENGTH = "length";
		public const string ELEM_IDX_FOLDERMASK = "folder_mask";
			/// <summary>
			/// Both attributes go on folder_mask and are always written as "true" for added
			/// indexes.
			/// </summary>
			public const string ATTR_IDX_DISPLAY_VAL_AS_KB
				= "display_as_kb_folder";
			public const string ATTR_IDX_DISPLAY_VAL_AS_SUB
				= "display_value_as_subfolders";
		public const string ELEM_IDX_DESCRIPTION = "description";

		//security for the above
		public const string ELEM_SECURITY = "security";
		public const string ELEM_ROLE = "role";
		public const string ATTR_ROOT_DV = "docuvault";
		public const string ATTR_PERMISSION = "permission";
		/// <summary>
		/// Used as an element name, not an attribute: it is the import root and the first step of
		/// read paths such as docuvault_settings/index_list/index.
		/// </summary>
		public const string ATTR_ROOT_DV_SETTINGS = "docuvault_settings";

		//role elements
		public const string ELEM_ROLE_TYPE = "role_type";
		public const string ELEM_ROLE_TYPE_SUPER = "super_role";
		public const string ELEM_ROLE_TYPE_ADMIN = "admin_role";
		public const string ELEM_ROLE_TYPE_MASTER = "master_role";

		public const string ELEM_MEMBERS = "members";
		public const string ELEM_USER = "user";
		public const string ATTR_DOMAIN_NAME = "domain_name";
		public const string ATTR_ACCOUNT_NAME = "account_name";

		//default values
		public const string VAL_ROLE_DMUSER = "DMUser";
		public const string VAL_ROLE_SUPER = "Super Role";

		/// <summary>
		/// Written as the permission attribute of the DMUser role node on every index added.
		/// </summary>
		public const string VAL_IDX_PERM_READ_WRITE = "4021";

		//export constants
		public const string EXPORT_IDXS_FILENAME = "DocuVault_indexes.xml";
		/// <summary>
		/// After an export, readers load the file at the server temp folder path followed by one of
		/// these names, then delete it.
		/// </summary>
		public const string EXPORT_ROLES_FILENAME = "DocuVault_roles.xml";
		public const string EXPORT_AB_FILENAME = "DocuVault_address_book.xml";
		public const string EXPORT_IMGBOXES_FILENAME = "DocuVault_all_imgboxes.xml";
		public const string EXPORT_BANNERS_FILENAME = "DocuVault_banners.xml";
		public const string EXPORT_BUNDLES_FILENAME = "DocuVault_bundles.xml";
		public const string EXPORT_DEVICES_FILENAME = "DocuVault_devices.xml";
		public const string EXPORT_DVPARMS_FILENAME = "DocuVault_dv_params.xml";
		public const string EXPORT_FORMATS_FILENAME = "DocuVault_formats.xml";
		public const string EXPORT_IMAGING_FILENAME = "DocuVault_imaging.xml";
		public const string EXPORT_RDMGROUPS_FILENAME = "DocuVault_rdm_groups.xml";
		public const string EXPORT_REGIONS_FILENAME = "DocuVault_regions.xml";
		public const string EXPORT_STOCKSUBS_FILENAME = "DocuVault_stock_subs.xml";
		public const string EXPORT_STOCKS_FILENAME = "DocuVault_stocks.xml";

		#endregion

		public CypressImportXMLHelper()
		{
		}

		#region Doc construction methods
		public static XmlNode CreateDVRoot(	XmlDocumentBuilder	docBuilder,
			string DocuVaultName)
		{
			XmlNode	rootNode = docBuilder.CreateElement(null, 
				CypressImportXMLHelper.ATTR_ROOT_DV_SETTINGS);
			docBuilder.AddAttribute(rootNode, "docuvault_name", DocuVaultName);

			return rootNode;
		}
		#endregion
	}
}

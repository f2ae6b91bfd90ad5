/*
 * Builds the coding pane control for the active document when its document type carries a custom
 * display specification. The public method checks the inputs, the specification name and the XML,
 * then hands off to the private method. That method parses the XML into an XPath navigator and
 * looks for a "CustomCodingPaneControl" type lookup. If one exists, it asks a TypeFactory for an
 * instance built from the parent pane and document manager. Every creation failure surfaces as
 * DmBaseException with the could-not-create message, and a null result also throws, so callers get
 * either a control or an exception.
 */
using System;
using System.IO;
using System.Xml.XPath;
using Sage.Activation;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.UI.Utils;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.UI
{
	public class CustomCodingPaneControlFactory
	{
		public CustomCodingPaneControlFactory()
		{
		}

		public ICustomCodingPaneControl CreateCustomCodingPaneControl(CodingPane parent, DocumentManager docManager)
		{
			ICustomCodingPaneControl customCodingPaneControl = null;
			try
			{
				// Only a document whose type has a specification name other than "" and non-null
				// specification XML gets a custom control. Otherwise the result stays null and the
				// check below throws.
				if (parent != null
					&& docManager != null
					&& docManager.ActiveDocument != null
					&& docManager.ActiveDocument.DocType.CustomDisplaySpecificationName != ""
					&& docManager.ActiveDocument.DocType.CustomDisplaySpecificationXml != null)
				{
					// Create a custom CodingPaneControl
					// Use Reflection to create the instance of the type
					customCodingPaneControl = CreateLateBoundCustomControl(parent, docManager);
				}
			
				// Null arises when the guard fails, when the specification has no matching lookup,
				// or when the created object does not implement ICustomCodingPaneControl.
				if (customCodingPaneControl == null) 
				{
					throw new DmBaseException(StringConstants.ClassificationConstants.COULD_NOT_CREATE_CUSTOMCODINGPANECONTROL);
				}
			}
			catch(DmBaseException dmBaseException)
			{
				// Failures from the private method arrive already wrapped as DmBaseException and
				// pass through here; other exception types are not caught.
				throw dmBaseException;
			}

			return customCodingPaneControl;
		}

		private ICustomCodingPaneControl CreateLateBoundCustomControl(CodingPane parent, DocumentManager docManager)
		{
			ICustomCodingPaneControl customCodingPaneControl = null;

			try
			{
				if (parent != null
					&& docManager != null
					&& docManager.ActiveDocument != null
					&& docManager.ActiveDocument.DocType != null
					&& docManager.ActiveDocument.DocType.CustomDisplaySpecificationXml != null)
				{
					// docManager.ActiveDocument.DocType must use the properties of the DocType object in the current DocumentManager.
					// We could get our DocType objects a different way and they might not have the right information
					TypeReader customTypeReader = new TypeReader(new XPathDocument(new StringReader(docManager.ActiveDocument.DocType.CustomDisplaySpecificationXml)).CreateNavigator());
					// Without this lookup the method returns null rather than throwing.
					if (customTypeReader.IsValidTypeLookup("CustomCodingPaneControl"))
					{
						TypeFactory customTypeFactory = new TypeFactory(customTypeReader);
						// The constructor receives the parent pane and then the document manager.
						// The "as" cast yields null instead of throwing when the type does not
						// match.
						customCodingPaneControl = customTypeFactory.GetLocalObject("CustomCodingPaneControl", new Object[] {parent, docManager}) as ICustomCodingPaneControl;
					}
				}
			}

			catch (System.Exception e)
			{
				// Malformed XML, type resolution and construction errors are all wrapped here,
				// keeping the cause as the inner exception.
				throw new DmBaseException(StringConstants.ClassificationConstants.COULD_NOT_CREATE_CUSTOMCODINGPANECONTROL, e);
			}

			return customCodingPaneControl;
		}

	}
}

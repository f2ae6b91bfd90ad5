using System;
using Sage.DocumentManagement.Business;
using System.Xml.XPath;
using System.IO;
using Sage.Activation;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Index control factory which also tries to create AP specific Index Controls
	/// We will check to see of this is AP aware or if this is just a display of our default Index. If
	/// not then make the default call and move on.
	/// </summary>
	public class APCustomIndexControlFactory
	{
		private DocumentManager _docManager;

		// must instantiate with document manager so that the document manager is present
		// for decision making purposes when creating custom index controls
		private APCustomIndexControlFactory() {}

		public APCustomIndexControlFactory(DocumentManager dm)
		{
			_docManager = dm;
		}

		private static readonly string CUSTOM_DISPLAY_SPEC_VALUE = "APLink";
		private const string LATEBOUND_INDEXCONTROLITEM_NAME = "IndexControlType";
		/// <summary>
		/// CreateIndexControl made public so that it can be called by external classes
		/// </summary>
		/// <param name="index"></param>
		/// <param name="readOnly"></param>
		/// <param name="docType"></param>
		/// <returns></returns>
		public IIndexControl CreateIndexControl(Index index, bool readOnly, DocumentType docType )
		{
			IIndexControl control = null;

			if (readOnly)
			{
				if (index.DisplayType == Index.IndexDisplayType.Checkbox)
				{
					// need to do a bool check because its a checkbox and we need to do the true/false thing
					control = new BooleanIndexControl(index, _docManager);
					control.InnerControl.Enabled = false;
				}
				else
				{
					// if we are readonly then just use the Label version
					// Label control uses the Index API so that the APClass methods are utilized and returns
					// a formatted string.
					control = new LabelIndexControl(index, _docManager);
				}
			}
			else
			{
				// we are not dealing with a read-only version so we need to create a data entry control
				// for the datapoint.
				Index.IndexDisplayType eDisplayType;
				if(index.CustomDisplaySpecification.Name != CUSTOM_DISPLAY_SPEC_VALUE)
				{
					// check to see if this is an AP datapoint we are creating the data entry
					// control for, CUSTOM_DISPLAY_SPEC_VALUE indicates we are dealing with an
					// AP datapoint. So if its not that then grab the standard DisplayType
					eDisplayType = index.DisplayType;
				}
				else
				{
					// since we are dealing with an AP datapoint we need to grab the CUSTOM DisplayType
					// which most often times is a database lookup (e.g. DROPLIST)
					eDisplayType = index.CustomDisplaySpecification.DisplayType;
				}

				// allow for partners to create custom datapoint specific indexcontrols
				// by using an xml entry in the IDC
				control = CreateLateBoundIndexControl(index);

				if (control == null)
				{
					switch (eDisplayType)
					{
						// If we created a late bound control then skip the following step
						case Index.IndexDisplayType.Alpha:	
							control = new TextIndexControl(index, _docManager, docType);
							break;
						case Index.IndexDisplayType.Integer:	
							control = new IntegerIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.Double:	
							control = new DoubleIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.Checkbox:	
							control = new BooleanIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.Date:	
							control = new DateIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.SimpleList:	
							control = new ListIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.DataList:	
							control = new DataComboIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.DataListNoEdit:	
							control = new DataComboNoEditIndexControl(index, _docManager);
							break;
						case Index.IndexDisplayType.Stamp:	
							control = new StampIndexControl(index, _docManager);
							break;
					}
				}
			}

			return control;
		}

		# region Late Bound Create Index Control
		/// <summary>
		/// Return and IIndexControl object iff the index control located
		/// in idc.xml contains the proper information. If it does not then 
		/// return null and handle things in the non-late-bound section.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		private IIndexControl CreateLateBoundIndexControl(Index index)
		{
			IIndexControl ctrl = null;
			TypeReader reader = new TypeReader(new XPathDocument(new StringReader(index.IndexXml.OuterXml)).CreateNavigator());

			if (reader.IsValidTypeLookup(LATEBOUND_INDEXCONTROLITEM_NAME))
			{
				TypeFactory fac = new TypeFactory(reader);
				// if what is instantiated is not a valid IIndexControl then null is returned
				ctrl = fac.GetLocalObject(LATEBOUND_INDEXCONTROLITEM_NAME, new object[] { index, _docManager }) as IIndexControl;
			}

			return ctrl;
		}

		# endregion
	}
}

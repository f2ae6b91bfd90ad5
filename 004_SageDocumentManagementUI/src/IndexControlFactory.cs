using System;
using System.IO;
using System.Xml.XPath;
using Sage.DocumentManagement.Business;
using Sage.DocumentManagement.Common;
using Sage.DocumentManagement.UI.Utils;
using Sage.Data.CRE;
using Sage.Activation;
using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
    /// <summary>
    /// A class to create Index control instances
    /// </summary>
    public class IndexControlFactory
    {
        //our doc manager
        DocumentManager _docManager = null;
        /// <summary>
        /// Private to prevent base instantiation
        /// </summary>
        private IndexControlFactory()
        {
        }

        /// <summary>
        /// Creates an instance of the index control fatory
        /// </summary>
        /// <param name="dm"></param>
        public IndexControlFactory(DocumentManager dm)
        {
            _docManager = dm;
        }
        /// <summary>
        /// Creates an index control. This function looks at the presentation (UI) specified by name in the 
        /// Index (as IndexNode) and calls the appropriate late bound function. 
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>An implementation of IIndexControl</returns>
        public IIndexControl CreateIndexControl(Index index)
        {
            return CreateIndexControl(index, false, null, null);
        }
        public IIndexControl CreateIndexControl(Index index, DMIndexes param)
        {
            return CreateIndexControl(index, false, null,param);
        }

        /// <summary>
        /// Creates an index control. This function looks at the presentation (UI) specified by name in the 
        /// Index (as IndexNode) and calls the appropriate late bound function. 
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>An implementation of IIndexControl</returns>
        /// <param name="readOnly">should the control be readonly</param>
        public IIndexControl CreateIndexControl(Index index, bool readOnly, DocumentType docType)
        {
            return CreateIndexControl(index, readOnly, docType, null);
        }
        public IIndexControl CreateIndexControl(Index index, bool readOnly, DocumentType docType, DMIndexes param)
        {
            IIndexControl ctl = null;
            if (readOnly)
            {
                if (index.DisplayType == Index.IndexDisplayType.Checkbox)
                {
                    ctl = new BooleanIndexControl(index, _docManager);
                    ctl.InnerControl.Enabled = false;
                }
                else
                    ctl = new LabelIndexControl(index, _docManager);
            }
            else
            {
                ctl = CreateLateBoundIndexControl(index);
                if (ctl == null)
                {
                    // if we couldn't create late bound, go to default
                    switch (index.DisplayType)
                    {
                        case Index.IndexDisplayType.Alpha:
                            ctl = new TextIndexControl(index, _docManager, docType);
                            break;
                        case Index.IndexDisplayType.Integer:
                            ctl = new IntegerIndexControl(index, _docManager);
                            break;
                        case Index.IndexDisplayType.Double:
                            ctl = new DoubleIndexControl(index, _docManager);
                            break;
                        case Index.IndexDisplayType.Checkbox:
                            ctl = new BooleanIndexControl(index, _docManager);
                            break;
                        case Index.IndexDisplayType.Date:
                            ctl = new DateIndexControl(index, _docManager);
                            break;
                        case Index.IndexDisplayType.SimpleList:
                            ctl = new ListIndexControl(index, _docManager);
                            break;
                        case Index.IndexDisplayType.DataList:
                            ctl = new DataComboIndexControl(index, _docManager);
                            break;
                        case Index.IndexDisplayType.DataListNoEdit:
                            ctl = new DataComboNoEditIndexControl(index, _docManager);
                            break;
                        case Index.IndexDisplayType.Stamp:
                            ctl = new StampIndexControl(index, _docManager);
                            break;
                    }
                }
            }
            if (ctl != null)
                if (param != null)
					ctl.ParameterIndexes = param;

            return ctl;
        }
        /// <summary>
        /// Creates a late bound Index Control
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private IIndexControl CreateLateBoundIndexControl(Index index)
        {
            IIndexControl ctl = null;
            XPathDocument document = new XPathDocument(new StringReader(index.IndexXml.OuterXml));
            TypeReader reader = new TypeReader(document.CreateNavigator());
            if (reader.IsValidTypeLookup("IndexControlType"))
            {
                Sage.Activation.TypeFactory factory = new Sage.Activation.TypeFactory(reader);
                ctl = factory.GetLocalObject( "IndexControlType", new object[] { index, _docManager }) as IIndexControl;
            }
            return ctl;
        }

    }
}

using System;
using System.Xml.XPath;
using System.Xml;
using System.Collections.Specialized;
using Sage.Diagnostics;
using Sage.Xml;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// Class to handle the indexes used in the Document Management app.s
    /// </summary>
    public class DMIndexes:NameObjectCollectionBase, ICloneable
    {
        private const string _xmlTypeString = "xsd:string";
        private const string _xmlTypeDouble = "xsd:double";

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public DMIndexes():base()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DMIndexes(string xml)
        {
            FromXml(xml);
        }

        /// <summary>
        /// Add a new name/value pair to this object.
        /// 
        /// Note:  Multiple values can be added to the same name.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public virtual void Add(string name, object value)
        {
            //Get the values for this name
            DMIndexValues idxValues = (DMIndexValues)BaseGet(name);
            
            //if it does not exist, create a new object
            if (idxValues == null) 
            {
                idxValues = new DMIndexValues(value);
                BaseAdd(name, idxValues);
            }
            else
            {
                if(!idxValues.Contains(value))
                {
                    //The value didn't already exist in the collection so add it.
                    idxValues.Add(value);
                }
            }
        }

        /// <summary>
        /// Remove the element with this name from this object.
        /// </summary>
        /// <param name="name"></param>
        public virtual void Remove(string name) 
        {
            BaseRemove(name);
        }

        /// <summary>
        /// Remove the element with this named index from this object.
        /// </summary>
        /// <param name="index"></param>
        public virtual void Remove(int index) 
        {
            BaseRemoveAt(index);
        }

        /// <summary>
        /// Values - an object array that contains all values in this collection.
        /// </summary>
        public virtual object[] Values 
        {
            get { return BaseGetAllValues(); }
        }

        /// <summary>
        /// Clear all the values in this collection.
        /// </summary>
        public virtual void Clear() 
        {
            BaseClear();
        }
        
        /// <summary>
        /// Sets the value for the specified name.  Previous value is replaced.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public virtual void Set(string name, object value) 
        {
            if(value is DMIndexValues)
            {
                BaseSet(name, value);
            }
            else
            {
                DMIndexValues idxValues = new DMIndexValues(value);
                BaseSet(name, idxValues);
            }
        }

        /// <summary>
        /// Gets the value of the specified name.
        /// </summary>
        /// <param name="name"></param>
        public virtual object this[string name] 
        {
            get 
            {
                return BaseGet(name);
            }
            set 
            {
                Set(name, value);
            }
        }

        /// <summary>
        /// Gets the value of a specified index.
        /// </summary>
        /// <param name="index"></param>
        public virtual object this[int index] 
        {
            get 
            {
                return BaseGet(index);
            }
        }

        /// <summary>
        /// Gets the value of the specified name.  If more then one value for this named index
        /// returns the first value.
        /// </summary>
        /// <param name="name"></param>
        public virtual object GetSingleValue(string name)
        {
            DMIndexValues values = (DMIndexValues)BaseGet(name);
            if(values != null)
            {
                return values[0];
            }
            return null;
        }
        
        /// <summary>
        /// Clone this DMIndexes object.
        /// </summary>
        public virtual object Clone()
        {
            DMIndexes idxs = new DMIndexes();
            idxs.Clear();
            DMIndexValues idxValues;
            foreach(string key in this.Keys)
            {
                idxValues = (DMIndexValues)this[key];
                foreach(object value in idxValues)
                {
                    idxs.Add(key, value);
                }
            }
            return idxs;
        }

        /// <summary>
        /// Obtain the total number of index values (ie. the number of indexes that don't have null values).
        /// </summary>
        public int GetNumberOfValues()
        {
            int totalNumValues = 0;
            bool valueIsNoNull;
            foreach(DMIndexValues idxValues in Values)
            {
                valueIsNoNull = true;
                foreach(object singleValue in idxValues)
                {
                    if(singleValue == null)
                    {
                        valueIsNoNull = false;
                        break;
                    }
                }
                if(valueIsNoNull)
                {
                    totalNumValues += idxValues.Count;
                }
            }
            return totalNumValues;
        }

        /// <summary>
        /// Returns true if all indexes in this object are equal to all the indexes passed in.
        /// </summary>
        /// <param name="idxsComp"></param>
        public bool IndexesAreEqual(DMIndexes idxsComp)
        {
            if(idxsComp == null)
            {
                //Both are equal if both objects have zero indexes
                return (this.Count == 0);
            }
            if(idxsComp.Count != this.Count)
            {
                return false;
            }
            DMIndexValues idxValues;
            DMIndexValues idxValuesComp;
            foreach(string key in this.Keys)
            {
                idxValues = (DMIndexValues)this[key];
                idxValuesComp = (DMIndexValues)idxsComp[key];
                if(idxValuesComp == null || !idxValues.ObjectsAreEqual(idxValuesComp))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a clone of this object which contains the merged union of indexes in this object and those in the
        /// passed in object (ie. a set of indexes that contain all indexes in either object --with no duplicates).
        /// </summary>
        /// <param name="idxsToMerge"></param>
        public DMIndexes Merge(DMIndexes idxsToMerge)
        {
            if(idxsToMerge == null)
            {
                return (DMIndexes)this.Clone();
            }
            DMIndexes mergedResults = (DMIndexes)this.Clone();
            DMIndexValues idxValues;
            foreach(string key in idxsToMerge.Keys)
            {
                if(this[key] == null)
                {
                    idxValues = (DMIndexValues)idxsToMerge[key];
                    foreach(object value in idxValues)
                    {
                        mergedResults.Add(key, value);
                    }
                }
            }
            return mergedResults;
        }
        
        /// <summary>
        /// Renders the indexes in an Xml string.
        /// </summary>
        public string ToXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDocumentBuilder builder = new XmlDocumentBuilder(xmlDoc);
            XmlNode nodeIndexes;
            XmlNode nodeIndex;
            string objEscaped;
            DMIndexValues idxValues;
            string typeName;
            XmlNode nodeValues;
            string valEscaped;

            try
            {
                nodeIndexes = builder.CreateElement(null, "DMIndexes");
                foreach(string key in this.Keys)
                {
                    nodeIndex = builder.CreateElement(nodeIndexes, "DMIndex");
                    objEscaped = XmlStringEscape.Escape(key);
                    builder.AddAttribute(nodeIndex, "id", objEscaped);
                    idxValues = (DMIndexValues)this[key];
                    typeName = GetTypeFromObject(idxValues[0]);
                    if(typeName != "")
                    {
                        builder.AddAttribute(nodeIndex, "type", typeName);
                        foreach(object obj in idxValues)
                        {
                            nodeValues = builder.CreateElement(nodeIndex, "Values");
                            valEscaped = (typeName == _xmlTypeString) ? XmlStringEscape.Escape(obj.ToString()) : obj.ToString();
                            builder.AddAttribute(nodeValues, "val", valEscaped);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                string msg = string.Format("Caught exception creating XML in DMIndexes::ToXml:  {0}.", e.Message);
                throw new DmBaseException(msg);
            }
            return builder.Document.OuterXml;
        }

        /// <summary>
        /// Initializes the indexes using an xml string.
        /// </summary>
        public void FromXml(string xml)
        {
            if(xml == null || xml == "")
            {
                throw new DmBaseException("DMIndexes::FromXml called with empty XML.");
            }
            XmlDocument xmlDoc;
            XmlNodeList indexNodes;
            string idEscaped;
            string idUnEscaped;
            string typeName;
            XmlNodeList valueNodes;
            object typedValue;
            string untypedValue;
            string unEscaped;
            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xml);
                indexNodes = xmlDoc.SelectNodes("//DMIndexes/DMIndex");
                foreach(XmlNode idxNode in indexNodes)
                {
                    idEscaped = idxNode.Attributes["id"].Value;
                    idUnEscaped = XmlStringEscape.UnEscape(idEscaped ?? "");
                    typeName = idxNode.Attributes["type"].Value;
                    DMIndexValues idxValues = new DMIndexValues();
                    valueNodes = idxNode.SelectNodes("./Values");
                    foreach(XmlNode valNode in valueNodes)
                    {
                        typedValue = GetTypedXmlValue(valNode.Attributes["val"].Value, typeName);
                        untypedValue = (typedValue == null) ? "" : typedValue.ToString();
                        unEscaped = (typeName == _xmlTypeString) ? XmlStringEscape.UnEscape(untypedValue) : untypedValue;
                        Add(idUnEscaped, (typeName == _xmlTypeDouble) ? typedValue : unEscaped);
                    }
                }
            }
            catch(Exception e)
            {
                string msg = string.Format("Caught exception parsing XML in DMIndexes::FromXml:  {0}.", e.Message);
                throw new DmBaseException(msg);
            }
        }

        #endregion Public Methods

        #region Private Methods
        
        /// <summary>
        /// Returns the string for the type for an object.
        /// </summary>
        private string GetTypeFromObject(object objVal)
        {
            if(objVal is double)
            {
                return _xmlTypeDouble;
            }
            if(objVal is string)
            {
                return _xmlTypeString;
            }
            return "";
        }

        /// <summary>
        /// Returns a typed value based on what's in the xml, and the type stored.
        /// </summary>
        private object GetTypedXmlValue(object objVal, string indexType)
        {
            object typedValue = null;
            switch(indexType)
            {
                case _xmlTypeString:
                    typedValue = objVal;
                    break;
                case _xmlTypeDouble:
                    typedValue = Convert.ToDouble(objVal);
                    break;
            }
            return typedValue;
        }

        #endregion Private Methods
    }
}

using System;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Common
{
    /// <summary>
    /// A collection implementation for values of an index.
    /// </summary>
    public class DMIndexValues: DMArrayListBase, ICloneable
    {
        #region Public Methods

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DMIndexValues() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="val"></param>
        public DMIndexValues(object val) : base()
        {
            Add(val);
        }

        /// <summary>
        /// Clone this DMIndexValues object.
        /// </summary>
        public override object Clone()
        {
            DMIndexValues idxValues = new DMIndexValues();
            foreach(object value in this)
            {
                idxValues.Add(value);
            }
            return idxValues;
        }
        #endregion Public Methods
    }
}

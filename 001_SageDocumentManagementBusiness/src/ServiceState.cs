#region Using Directives
using System;
using System.Collections;
using System.Collections.Specialized;

using Sage.Diagnostics;
using Sage.Security;
using Sage.Messaging;
#endregion

namespace Sage.DocumentManagement.Business
{
    /// <summary>
    /// This class represents the state of the service. The values are not stored in a file.
    /// A dictionary contains name/value strings that are accessible to the users of the
    /// service. The dictionary is composed of two separate dictionarys. One dictionary
    /// is global and is shared by all thread and service instances. A second dictionary
    /// is local and is shared only with a service instance and its thread.
    /// </summary>
    public sealed class ServiceState : IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Dictionary that is shared by all service instances
        /// </summary>
        private static readonly HybridDictionary s_globalValues;


        #endregion

        #region Constructors

        /// <summary>
        /// Static constructor, creates the static dictionarys and other static data
        /// </summary>
        static ServiceState()
        {
            s_globalValues = new HybridDictionary();
        }


        /// <summary>
        /// Creates a service state object
        /// </summary>
        public ServiceState()
        {
            // Nothing to do
        }


        #endregion

        #region Private Member Variables

        /// <summary>
        /// Dictionary that is shared between a service instance and its thread.
        /// This dictionary is used when you want a local copy not accessable by
        /// other instances of the service.
        /// </summary>
        private readonly HybridDictionary _localValues = new HybridDictionary();

        #endregion

        #region Public Methods
		/// <summary>
		/// Get a value from the set if it exists
		/// </summary>
		public object this[string key]
		{
			get
			{
				if( Contains(key) )
				{
					return GetValue(key);
				}
				else
				{
					//return null rather than setting a new one if it wasn't already there
					return null;
				}
			}

			set
			{
				// Do not allow null objects to be put in the table
				if (value == null)
				{
					RemoveValue(key);
				}
				else
				{
					// Get the hashtable that contains this key
					IDictionary list = GetListWithKey(key);
					if (list == null)
					{
						// No key = new value
						AddValue(key, value);
					}
					else
					{
						// Key exists, update it
						InternalUpdateValue(key, value, list);
					}
				}
			}
		}





	/// <summary>
        /// Determines if a key is in this dictionary
        /// </summary>
        /// <param name="key">
        /// The key to check for in the dictionaries
        /// </param>
        /// <returns>
        /// True if the key is in either the local or global dictionarys
        /// </returns>
        public bool Contains(string key)
        {
            // Make sure the key is valid
            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");

            // Assume the key is not present
            bool containsKey = false;

            lock (_localValues.SyncRoot)
            {
                containsKey = _localValues.Contains(key);
            }

            if (!(containsKey))
            {
                // Find out if the key is not in both the global local
                // dictionarys.  It is not enough to just look at the 
                // keys returned from GetListWithKey since that function
                // first searches the local dictionary.  We have to search 
                // both dictionarys for the key to be sure it is not in both.
                lock (s_globalValues.SyncRoot)
                {
                    containsKey = s_globalValues.Contains(key);
                }
            }

            return containsKey;
        }


        /// <summary>
        /// Determines if a key is in a particular dictionary
        /// </summary>
        /// <param name="key">
        /// The key to check for
        /// </param>
        /// <param name="scope">
        /// The scope to look in
        /// </param>
        /// <returns>
        /// True if the key is in the specified dictionary
        /// </returns>
        public bool Contains(string key, ServiceStateScope scope)
        {

            // Make sure the key is valid
            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");

            // Assume the key is not present
            bool containsKey = false;

            if (scope == ServiceStateScope.Local)
            {
                lock (_localValues.SyncRoot)
                {
                    containsKey = _localValues.Contains(key);
                }
            }
            else
            {
                lock (s_globalValues.SyncRoot)
                {
                    containsKey = s_globalValues.Contains(key);
                }
            }

            return containsKey;
        }


        /// <summary>
        /// Add a key into a specific scope
        /// </summary>
        /// <param name="key">
        /// Key to add
        /// </param>
        /// <param name="newValue">
        /// Value associated with the key
        /// </param>
        /// <param name="scope">
        /// Scope to put the key in
        /// </param>
        public void AddValue(string key, object newValue, ServiceStateScope scope)
        {
            // Validate the request, throws exception if it is fails
            ValidateInsertParameters(key, newValue, scope);

            if (scope == ServiceStateScope.Local)
            {
                // Add the value
                lock (_localValues.SyncRoot)
                {
                    _localValues.Add(key, newValue);
                }
            }
            else
            {
                // Add the value
				lock (s_globalValues.SyncRoot)
                {
                    s_globalValues.Add(key, newValue);
                }
            }
        }


        /// <summary>
        /// Add the value into the local dictionary
        /// </summary>
        /// <param name="key">
        /// Key to add
        /// </param>
        /// <param name="newValue">
        /// Value of the key
        /// </param>
        public void AddValue(string key, object newValue)
        {
            AddValue(key, newValue, ServiceStateScope.Local);
        }



        /// <summary>
        /// Update a key/value pair in the dictionary.  The key must already exist in the dictionary
        /// </summary>
        /// <param name="key">
        /// Key to update
        /// </param>
        /// <param name="newValue">
        /// New value of the key
        /// </param>
        /// <returns>
        /// The old value that was replaced by the new value
        /// </returns>
        public object UpdateValue(string key, object newValue)
        {
            return InternalUpdateValue(key, newValue, null);
        }


        /// <summary>
        /// Update a key/value pair in the dictionary.  The key must already exist in the dictionary
        /// </summary>
        /// <param name="key">
        /// Key to update
        /// </param>
        /// <param name="newValue">
        /// New value of the key
        /// </param>
        /// <param name="scope">
        /// Scope that is to be updated
        /// </param>
        /// <returns>
        /// The old value that was replaced by the new value
        /// </returns>
        public object UpdateValue(string key, object newValue, ServiceStateScope scope)
        {
            return InternalUpdateValue(key, newValue, GetList(scope));
        }


        /// <summary>
        /// Add or update a key in the dictionary
        /// </summary>
        /// <param name="key">
        /// Key to update
        /// </param>
        /// <param name="newValue">
        /// New value of the key
        /// </param>
        /// <param name="scope">
        /// Scope that is to be updated
        /// </param>
        /// <returns>
        /// The old value if the key already existed or  null
        /// </returns>
        public object AddOrUpdateValue(string key, object newValue, ServiceStateScope scope)
        {
            object oldValue = null;
            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");
            ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "ServiceState");

            if (Contains(key, scope))
            {
                // Key in list
                oldValue = InternalUpdateValue(key, newValue, GetList(scope));
            }
            else
            {
                // Key not in list
                AddValue(key, newValue, scope);
            }

            return oldValue;
        }


        /// <summary>
        /// Remove the entry with given key from the local
        /// or global dictionary that contains the key
        /// </summary>
        /// <param name="key">
        /// Key of the entry to remove
        /// </param>
        /// <returns>
        /// Value removed or null if key not present
        /// </returns>
        public object RemoveValue(string key)
        {
            return InternalRemoveValue(key, null);
        }


        /// <summary>
        /// Remove the entry with given key from the specified dictionary
        /// </summary>
        /// <param name="key">
        /// Key of the entry to remove
        /// </param>
        /// <param name="scope">
        /// Scope to that contains the key
        /// </param>
        /// <returns>
        /// Value removed or null if key is not present
        /// </returns>
        public object RemoveValue(string key, ServiceStateScope scope)
        {
            return InternalRemoveValue(key, GetList(scope));
        }


        /// <summary>
        /// Get the value of a key
        /// </summary>
        /// <param name="key">
        /// Key of the value to get from a dictionary
        /// </param>
        /// <returns>
        /// Value of the key
        /// </returns>
        public object GetValue(string key)
        {
            return InternalGetValue(key, null);
        }


        /// <summary>
        /// Gets the value of an entry from a specified dictionary by name
        /// </summary>
        /// <param name="key">
        /// Key of the value to get from a dictionary
        /// </param>
        /// <param name="scope">
        /// The scope to check for the key
        /// </param>
        /// <returns>
        /// Value of the key
        /// </returns>
        public object GetValue(string key, ServiceStateScope scope)
        {
            return InternalGetValue(key, GetList(scope));
        }


        /// <summary>
        /// Clear a specific ServiceState dictionary
        /// </summary>
        /// <param name="scope">
        /// Scope to clear
        /// </param>
        public void Clear(ServiceStateScope scope)
        {
            if (scope == ServiceStateScope.Local)
            {
                ClearLocal();
            }
            else
            {
                ClearGlobal();
            }
        }


        /// <summary>
        /// Clear the Local ServiceState dictionary
        /// </summary>
        private void ClearLocal()
        {
            // check for disposable objects ...
            IDisposable disposableObject;

            lock (_localValues.SyncRoot)
            {
                foreach (DictionaryEntry entry in _localValues)
                {
                    disposableObject = entry.Value as IDisposable;
                    if (disposableObject != null)
                    {
                        disposableObject.Dispose();
                    }
                }

                _localValues.Clear();
            }
        }


        /// <summary>
        /// Clear the Global ServiceState dictionary
        /// </summary>
        public static void ClearGlobal()
        {
            // check for disposable objects ...
            IDisposable disposableObject;

            lock (s_globalValues.SyncRoot)
            {
                foreach (DictionaryEntry entry in s_globalValues)
                {
                    disposableObject = entry.Value as IDisposable;
                    if (disposableObject != null)
                    {
                        disposableObject.Dispose();
                    }
                }

                s_globalValues.Clear();
            }
        }


        /// <summary>
        /// Clear all the ServiceState values
        /// </summary>
        public void ClearAll()
        {
            ClearLocal();
            ClearGlobal();
        }


        /// <summary>
        /// Needed for IDisposable interface, clears the local values.
        /// </summary>
        public void Dispose()
        {
            // By default, we will clear out the Local Service State
            // because this is probably why the user wants to call Dispose()
            // and this is the expected behavior
            ClearLocal();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Do some validation before we insert an item into the ServiceState
        /// </summary>
        /// <param name="key">
        /// Key of the value to insert
        /// </param>
        /// <param name="newValue">
        /// Value to insert
        /// </param>
        /// <param name="scope">
        /// Scope to check the key
        /// </param>
        private void ValidateInsertParameters(string key, object newValue, ServiceStateScope scope)
        {
            // Make sure we have valid parameters

            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");
            ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "ServiceState");

            // Make sure there are no key collisions

            if (Contains(key, scope))
            {

                string errMsg = string.Format("The key: {0}, already exists in the ServiceState", key);

                EventLogger.WriteMessage("ServiceState", errMsg, MessageType.Error);

                throw new ArgumentException(errMsg, "key");

            }
        }


        /// <summary>
        /// Update a value for a given key
        /// </summary>
        /// <param name="key">
        /// Key of the value to update
        /// </param>
        /// <param name="newValue">
        /// New value to assign to the key
        /// </param>
        /// <param name="list">
        /// List that contains the key
        /// </param>
        /// <returns>
        /// Returns the value that was replaced
        /// </returns>
        private object InternalUpdateValue(string key, object newValue, IDictionary list)
        {
            // Check if keys valid
            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");

            // Check if  new value is valid
            ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "ServiceState");


            object replacedValue = null;

            if (list == null)
            {
                // Assume key already in list (will verify later this is the case)
                list = GetListWithKey(key);
            }
            else
            {
                // User specified a list to look in - make sure the key is really in the specified list
                lock (((ICollection)list).SyncRoot)
                {
                    if (list.Contains(key) == false)
                    {
                        // Key is not in list
                        list = null;
                    }
                }
            }

            // Validate the key
            if (list == null)
            {
                // Key not found
                string errMsg = string.Format("The key: {0}, does not exists in the ServiceState", key);
                EventLogger.WriteMessage("ServiceState", errMsg, MessageType.Error);

                throw new ArgumentException(errMsg, "key");
            }

            // Save the value to return, replace the value of the key
            lock (((ICollection)list).SyncRoot)
            {
                replacedValue = list[key];
                list[key] = newValue;
            }

            return replacedValue;
        }


        /// <summary>
        /// Remove a key from a list.  The key must be a valid key.
        /// </summary>
        /// <param name="key">
        /// Key to remove
        /// </param>
        /// <param name="list">
        /// List to use, it can be null if the key should be in
        /// the local or global dictionary
        /// </param>
        /// <returns>
        /// Value of the removed key or null
        /// </returns>
        private object InternalRemoveValue(string key, IDictionary list)
        {
            // Check if key is valid
            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");

            object value = null;

            if (list == null)
            {
                // Assume the key is already in the list, set list to null invalid key
                list = GetListWithKey(key);
            }

            // Now remove key from whatever list contains it
            if (list != null)
            {
                lock (((ICollection)list).SyncRoot)
                {
                    value = list[key];
                    list.Remove(key);
                }
            }

            return value;
        }


        /// <summary>
        /// Get the value from the list if the key is in the list
        /// </summary>
        /// <param name="key">
        /// Key to use
        /// </param>
        /// <param name="list">
        /// List to look in or null
        /// </param>
        /// <returns>
        /// Value of the key
        /// </returns>
        private object InternalGetValue(string key, IDictionary list)
        {
            // Check if key is valid
            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");

            if (list == null)
            {
                // Assume the key is already in the list, set list to null invalid key
                list = GetListWithKey(key);
            }
            else
            {
                lock (((ICollection)list).SyncRoot)
                {
                    if (list.Contains(key) == false)
                    {
                        // Key not in the list
                        list = null;
                    }
                }
            }

            // Validate the key
            if (list == null)
            {
                // Key not found
                string errMsg = string.Format("The key: {0}, does not exists in the ServiceState", key);
                EventLogger.WriteMessage("ServiceState", errMsg, MessageType.Error);

                throw new ArgumentException(errMsg, "key");
            }

            object value;
            // Get the value without holding up other threads
            lock (((ICollection)list).SyncRoot)
            {
                value = list[key];
            }

            return value;
        }


        /// <summary>
        /// Get the hashtable associated with a scope
        /// </summary>
        /// <param name="scope">
        /// The scope to examine
        /// </param>
        /// <returns>
        /// The hashtable for the scope
        /// </returns>
        private IDictionary GetList(ServiceStateScope scope)
        {
            // Get list to use
            IDictionary list = null;

            if (scope == ServiceStateScope.Local)
            {
                list = _localValues;
            }
            else if (scope == ServiceStateScope.Global)
            {
                list = s_globalValues;
            }

            return list;
        }


        /// <summary>
        /// Find the dictionary containing the key
        /// </summary>
        /// <param name="key">
        /// Key to search for
        /// </param>
        /// <returns>
        /// Dictionary containing the key
        /// </returns>
        private IDictionary GetListWithKey(string key)
        {
            IDictionary list;
            bool inLocal;

            lock (_localValues.SyncRoot)
            {
                inLocal = _localValues.Contains(key);
            }

            if (inLocal)
            {
                // Found key is in local list
                list = _localValues;
            }
            else
            {
                lock (s_globalValues.SyncRoot)
                {
                    if (s_globalValues.Contains(key))
                    {
                        // Found key is in global list
                        list = s_globalValues;
                    }
                    else
                    {
                        // Key not in either list
                        list = null;
                    }
                }
            }

            return list;
        }
        #endregion
    }
}

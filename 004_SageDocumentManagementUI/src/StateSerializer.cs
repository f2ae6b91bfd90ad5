/*
 * Keeps one user interface state object in isolated storage that is private to the current user
 * and assembly, through a Syncfusion AppStateSerializer. The shorter constructors pass null for
 * the names they omit, and all of them end in the three-argument constructor. That constructor
 * opens the store and builds a lookup key once. Serialize and Deserialize both use that key, so a
 * restore finds what an earlier save wrote under the same store, instance and property names.
 */
using System.IO.IsolatedStorage;

namespace Sage.DocumentManagement.UI
{
   /// <summary>
   /// Serialization helper class. Used to serialize a UI component's state to IsolatedStorage
   /// </summary>
   public sealed class StateSerializer
    {      
        /// <summary>
        /// Opened on the store named at construction and used for every read and write.
        /// </summary>
        private Syncfusion.Runtime.Serialization.AppStateSerializer _appStateSerializer;
        /// <summary>
        /// Fixed at construction, so every call on this instance reads or writes the same entry.
        /// </summary>
        private string _stateLookupKey;
        
        /// <summary>
       /// Creates a new instance of the <see cref="StateSerializer" /> class.
       /// </summary>
       /// <param name="storeName">IsolatedStorage store name. All serialized objects are stored in this store.</param>
        public StateSerializer(string storeName) : this(storeName, (string)null)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="StateSerializer" /> class.
        /// </summary>
        /// <param name="storeName">IsolatedStorage store name. All serialized objects are stored in this store.</param>
        /// <param name="instanceId">An optional identifier used to uniquely identify the object within the IsolatedStorage store.</param>
        public StateSerializer(string storeName, string instanceId) : this (storeName, instanceId, (string)null)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="StateSerializer" /> class.
        /// </summary>
        /// <param name="storeName">IsolatedStorage store name. All serialized objects are stored in this store.</param>
        /// <param name="instanceId">An optional identifier used to uniquely identify the object within the IsolatedStorage store.</param>
        /// <param name="propertyName">An optional identifier used to uniquely identify the object within the IsolatedStorage store.</param>
        public StateSerializer(string storeName, string instanceId, string propertyName)
        {
            // Combining the Assembly and User scopes separates the stored data by user and by
            // calling assembly.
            _appStateSerializer = new Syncfusion.Runtime.Serialization.AppStateSerializer(Syncfusion.Runtime.Serialization.SerializeMode.IsolatedStorage, storeName, IsolatedStorageScope.Assembly | IsolatedStorageScope.User);

            // Derived from the store name itself, so instances on different stores never share a
            // key.
            _stateLookupKey = CreateStateLookupKey(storeName, instanceId, propertyName);
        }

        /// <summary>
        /// Returns the deserialized object that matches the specified State Serializer property.
        /// </summary>
        /// <returns>The deserialized state object.</returns>

        public object Deserialize()
        {
            return _appStateSerializer.DeserializeObject(_stateLookupKey);
        }

        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <param name="obj">The object to be serialized.</param>
        public void Serialize(object obj)
        {

            _appStateSerializer.SerializeObject(_stateLookupKey, obj);
            // Persisting after each write puts the state in storage now, not at some later flush.
            _appStateSerializer.PersistNow();
        }

         
        /// <summary>
        /// Example: ("Grid", "Main", "Layout") gives "Grid:Main:Layout", and ("Grid", null,
        /// "Layout") gives "Grid:Layout".
        /// </summary>
        private string CreateStateLookupKey(string storeName, string instanceId, string propertyName)
        {
           string key = storeName;

            // A null or empty part is skipped, so the key never gets an empty segment or a doubled
            // colon.
            if (instanceId != null && instanceId.Length > 0)
            {
                key += ":" + instanceId;
            }

            if (propertyName != null && propertyName.Length > 0)
            {
                key += ":" + propertyName;
            }

            return key;
        }



    }
}

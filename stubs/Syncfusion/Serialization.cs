// Stand-in for Syncfusion.Runtime.Serialization of the Syncfusion Windows Forms library: the
// application state serializer that keeps named objects in a store in isolated storage. Only
// the members the UI calls.
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;

namespace Syncfusion.Runtime.Serialization
{
	public enum SerializeMode
	{
		IsolatedStorage
	}

	/// <summary>
	/// Keeps objects by key in one isolated storage file named after the store. Values written with
	/// SerializeObject are held in memory until PersistNow writes the whole store out.
	/// </summary>
	public class AppStateSerializer
	{
		private readonly string _fileName;
		private readonly IsolatedStorageScope _scope;
		private readonly Hashtable _values;

		public AppStateSerializer(SerializeMode mode, string persistPath, IsolatedStorageScope scope)
		{
			_scope = scope;
			_fileName = FileNameOf(persistPath) + ".state";
			_values = Load();
		}

		public void SerializeObject(string key, object obj)
		{
			_values[key] = obj;
		}

		/// <summary>Returns the object kept under the key, or null when none is.</summary>
		public object DeserializeObject(string key)
		{
			return _values[key];
		}

		public void PersistNow()
		{
			using (IsolatedStorageFile store = OpenStore())
			using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(_fileName, FileMode.Create, FileAccess.Write, store))
			{
				new BinaryFormatter().Serialize(stream, _values);
			}
		}

		private Hashtable Load()
		{
			using (IsolatedStorageFile store = OpenStore())
			{
				if (store.GetFileNames(_fileName).Length == 0)
					return new Hashtable();

				using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(_fileName, FileMode.Open, FileAccess.Read, store))
				{
					return (Hashtable)new BinaryFormatter().Deserialize(stream);
				}
			}
		}

		private IsolatedStorageFile OpenStore()
		{
			return IsolatedStorageFile.GetStore(_scope, (System.Type)null, (System.Type)null);
		}

		private static string FileNameOf(string name)
		{
			if (name == null || name.Length == 0)
				name = "AppState";
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return name;
		}
	}
}

// Stand-in for the suite framework's Sage.Activation type registry: type descriptions in XML, looked up
// by name, and factories that create the described objects.
//
// Type description XML (this stand-in's format), anywhere in the document read:
//   <Type TypeLookup="NAME" Assembly="Some.Assembly.dll" TypeName="Ns.Type" [Url="pipe://.../Object.rem"]/>
// Assembly is a file beside the running program (or a full path) or an assembly name. With a Url the
// object is remote: GetObject connects to it over remoting (TypeName then names the interface it is
// used through); without one GetObject creates a local instance.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.Remoting;
using System.Xml;
using System.Xml.XPath;

namespace Sage.Activation
{
	[Serializable]
	public class TypeReaderException : ApplicationException
	{
		public TypeReaderException(string message) : base(message)
		{
		}

		protected TypeReaderException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The type descriptions of a document, by lookup name.
	/// </summary>
	public class TypeReader
	{
		public TypeReader(XPathNavigator navigator)
		{
			XPathNodeIterator types = navigator.Select(".//Type[@TypeLookup]");
			while (types.MoveNext())
			{
				XPathNavigator type = types.Current;
				_types[type.GetAttribute("TypeLookup", string.Empty)] = new string[] {
					type.GetAttribute("Assembly", string.Empty),
					type.GetAttribute("TypeName", string.Empty),
					type.GetAttribute("Url", string.Empty) };
			}
		}

		public bool IsValidTypeLookup(string typeLookup)
		{
			return _types.ContainsKey(typeLookup);
		}

		internal ICollection TypeLookups
		{
			get { return _types.Keys; }
		}

		internal string[] Describe(string typeLookup)
		{
			string[] description = (string[])_types[typeLookup];
			if (description == null)
				throw new TypeReaderException(string.Format(CultureInfo.InvariantCulture, "No type registered for '{0}'.", typeLookup));
			return description;
		}

		private readonly Hashtable _types = new Hashtable();
	}

	/// <summary>
	/// Creates the objects a type reader describes.
	/// </summary>
	public class TypeFactory
	{
		public TypeFactory(TypeReader reader)
		{
			_reader = reader;
		}

		internal TypeFactory(TypeReader reader, string typeLookup)
		{
			_reader = reader;
			_typeLookup = typeLookup;
		}

		/// <summary>
		/// The object of the lookup name this factory was made for: remote when its description has a
		/// Url, else a new local instance.
		/// </summary>
		public object GetObject()
		{
			string[] description = _reader.Describe(_typeLookup);
			Type type = LoadType(description[0], description[1]);
			if (description[2].Length > 0)
			{
				Sage.Messaging.PipeClientChannel.Register();
				return RemotingServices.Connect(type, description[2]);
			}
			return Activator.CreateInstance(type, true);
		}

		public object GetLocalObject(string typeLookup)
		{
			return GetLocalObject(typeLookup, new object[0]);
		}

		/// <summary>
		/// A new local instance of the described type, made by the constructor that takes the arguments.
		/// </summary>
		public object GetLocalObject(string typeLookup, object[] args)
		{
			string[] description = _reader.Describe(typeLookup);
			return Activator.CreateInstance(LoadType(description[0], description[1]),
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, args, CultureInfo.InvariantCulture);
		}

		private static Type LoadType(string assemblyFile, string typeName)
		{
			return Sage.Messaging.MessageBoard.LoadType(assemblyFile, typeName);
		}

		private readonly TypeReader _reader;
		private readonly string _typeLookup;
	}

	/// <summary>
	/// One factory per type description under a node of a type registry.
	/// </summary>
	public class TypeFactoryReader
	{
		public TypeFactoryReader(XmlNode node)
		{
			TypeReader reader = new TypeReader(node.CreateNavigator());
			foreach (string typeLookup in reader.TypeLookups)
				_factories[typeLookup] = new TypeFactory(reader, typeLookup);
		}

		public IDictionary TypeFactoriesByTypeLookup
		{
			get { return _factories; }
		}

		private readonly Hashtable _factories = new Hashtable();
	}
}

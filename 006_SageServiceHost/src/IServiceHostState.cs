/*
 * Reads shared server type configuration from TypeRegistry.xml under the common application data
 * Sage\ServiceHost folder, and exposes a workstation-mode host state that probes a message board
 * by handshake. The Proxy and ServiceHost reader properties reload and reparse the file on every
 * access. The lookup methods then index that reader's factory table by key and cast the entry to
 * TypeFactory.
 */
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Resources;
using System.Runtime.Remoting.Services;

using Sage.Activation;
using Sage.Messaging;
using Sage.Diagnostics;


namespace Sage.ServiceHost 
{
	/// <summary>
	/// Encapsulates Server shared Type configuration.
	/// </summary>
	internal sealed class TypeRegistry
	{
		/// <summary>
		/// Holds only static members, so no instances are made.
		/// </summary>
		private TypeRegistry()
		{
		}

		public static TypeFactoryReader ProxyTypeFactoryReader
		{
			get 
			{
				return CreateTypeFactoryReader("Proxy");
			}
		}

		public static TypeFactoryReader ServiceHostTypeFactoryReader
		{
			get 
			{
				return CreateTypeFactoryReader("ServiceHost");
			}
		}

		public static TypeFactory GetProxyTypeFactoryForLookup(string typeLookup)
		{
			// If the Proxy element is absent the reader is null, so this dereference throws
			// NullReferenceException.
			return (TypeFactory) ProxyTypeFactoryReader.TypeFactoriesByTypeLookup[typeLookup];
		}

		public static TypeFactory GetServiceHostTypeFactoryForLookup(string typeLookup)
		{
			return (TypeFactory) ServiceHostTypeFactoryReader.TypeFactoriesByTypeLookup[typeLookup];
		}

		/// <summary>
		/// Create TypeFactoryReader for named Element in SPECIALPATH://system.CommonApplicationData[\Sage\ServiceHost\TypeRegistry.xml]
		/// </summary>
		private static TypeFactoryReader CreateTypeFactoryReader(string elementName)
		{
			TypeFactoryReader typeFactoryReader = null;

			string path = Sage.Configuration.PathRegistrar.ResolveUrl("specialpath://system.CommonApplicationData\\Sage\\ServiceHost");

			if (!System.IO.Directory.Exists(path))
				throw new TypeReaderException(
					string.Format(
					CultureInfo.InvariantCulture,
					"Type registry could not be populated, directory '{0}' not found.",
					path));

			// Find the registry file in the directory.
			string[] files = System.IO.Directory.GetFiles(path, "TypeRegistry.xml");

			// When no matching file is found, this throws TypeReaderException.
			if (files.Length != 1)
				throw new TypeReaderException("Could not find TypeRegistry.xml.");

			// Load the document.
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.Load(files[0]);

			// The node to search for...
			System.Xml.XmlNode typeRegistryXmlNode = document.SelectSingleNode(
				string.Format(CultureInfo.InvariantCulture, "//TypeRegistry/{0}", elementName));

			// Get out if not found.
			if (typeRegistryXmlNode != null)
				typeFactoryReader = new TypeFactoryReader(typeRegistryXmlNode);

			return typeFactoryReader;
		}
	}

	/// <summary>
	/// Service host state in workstation mode.
	/// </summary>
	public class WorkstationModeServiceHostState : MarshalByRefObject, IServiceHostState
	{
		public WorkstationModeServiceHostState()
		{
		}

		public override object InitializeLifetimeService()
		{
			// A null lease keeps this remoted object alive indefinitely instead of letting it
			// expire.
			return null;
		}

		public bool IsServerResponsive
		{
			get
			{
				IHandshake handshake = Activator.GetObject(
					typeof (IMessageChannel), SharedConstants.WorkstationPipeServerMessageBoardUri) as IHandshake;

				// GetObject only builds a proxy, and SayHello makes the real call to the
				// workstation pipe server.
				return handshake.SayHello();
			}
		}
	}
}

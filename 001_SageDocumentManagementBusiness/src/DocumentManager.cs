/*
 * What the UI holds while it runs: the settings (a ConfigurationMediator and its ServiceManager) and the
 * documents of the viewer it shows (DMDocuments, set by the classification mediator), with the active
 * one.
 */
using System;

namespace Sage.DocumentManagement.Business
{
	public class DocumentManager
	{
		public DocumentManager() : this(new ConfigurationMediator())
		{
		}

		public DocumentManager(ConfigurationMediator settings)
		{
			_settings = settings;
		}

		public static void OnActiveDocumentSavedEvent(DMDocument document)
		{
		}

		public ServiceManager ServiceManager
		{
			get { return _settings.ServiceManager; }
		}

		public ConfigurationMediator Settings
		{
			get { return _settings; }
		}

		public DMDocuments Documents
		{
			get { return _documents; }
			set { _documents = value; }
		}

		/// <summary>
		/// The document active in the viewer, or null when there is none.
		/// </summary>
		public DMDocument ActiveDocument
		{
			get { return (_documents == null) ? null : _documents.GetActiveDocument(); }
		}

		private readonly ConfigurationMediator _settings;
		private DMDocuments _documents;
	}
}

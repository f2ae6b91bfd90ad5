/*
 * What the UI holds while it runs: the settings (a ConfigurationMediator and its ServiceManager) and the
 * documents of the viewer it shows (DMDocuments, set by the classification mediator), with the active
 * one. Saving a document is announced to everyone through the static ActiveDocumentSaved event.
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

		/// <summary>
		/// Raised when a document was saved; the sender is the DMDocument.
		/// </summary>
		public static event EventHandler ActiveDocumentSaved;

		public static void OnActiveDocumentSavedEvent(DMDocument document)
		{
			EventHandler handler = ActiveDocumentSaved;
			if (handler != null)
			{
				handler(document, EventArgs.Empty);
			}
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

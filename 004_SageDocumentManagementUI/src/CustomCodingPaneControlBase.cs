using System.Windows.Forms;
using Sage.DocumentManagement;
using Sage.DocumentManagement.Business;


namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// Control base for extending DocuDesk into the images tab of the coding pane.
	/// </summary>
	public abstract class CustomCodingPaneControlBase : System.MarshalByRefObject, ICustomCodingPaneControl, System.IDisposable
	{
		private CodingPane _parentWindow;
		private DMDocument _ownerDoc; // We pass in an instance of the document to allow any changes in the doc to be reflected.
		// e.g. if the user changes the scan date, when we change documents, we keep the scan date the same.
		protected DocumentManager _docManager;

		#region Constructors
		/// <summary>
		/// Hide the default (no parameter) base constructor
		/// </summary>
		private CustomCodingPaneControlBase() 
		{

		}



		/// <summary>
		/// A constructor that creates a
		/// control base.
		/// </summary>
		///
		/// <param name="parent">
		///     The designated parent coding pane.
		/// </param>
		protected CustomCodingPaneControlBase(CodingPane parent, DocumentManager docManager)
		{
			_parentWindow = parent;
			_docManager = docManager;
			_ownerDoc = docManager.ActiveDocument;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets or sets the parent coding pane.
		/// </summary>
		public virtual CodingPane ParentCodingPane
		{
			get { return _parentWindow; }
			set { _parentWindow = value; }
		}
		/// <summary>
		/// Gets or sets the parent DMDocument.
		/// </summary>
		/// <remarks>
		/// Allows a custom control the ability to
		/// communicate with the parent DMDocument object.
		/// </remarks>
		public virtual DMDocument Document
		{
			get { return _ownerDoc;}
			set { _ownerDoc = value;}
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// DrawControl is called by DM to place the control on the image tab
		/// </summary>
		public abstract int DrawControl(int xPos, int yPos);
		#endregion Methods

		#region Implementation of ICustomCodingPaneControl
		/// <summary>
		/// Gets or sets the GUI control for the associated PropertyGroup.
		/// </summary>
		public abstract Control InnerControl {get; set;}
		#endregion Implementation of ICustomCodingPaneControl

		#region Implementation of IDisposible

		public virtual void Dispose() {}
		#endregion Implementation of IDisposiable

		#region Implementation of IMarshalByRefObject
		/// <summary>
		/// Returns a Lifetime Service object to control the
		/// lifetime policy for the instance.
		/// </summary>
		/// <returns>
		/// A Lifetime Service to control lifetime policy for the instance.
		/// </returns>
		public override object InitializeLifetimeService()
		{
			// * Return a null lease (this overrides the default initial 5 minute lease)
			// * so that this instance can live as long as the CodingPane and the application
			// * require it.
			return null;
		}
		#endregion Implementation of IMarshalByRefObject
	}

}

using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using Sage.DocumentManagement.UI.Utils;

namespace Sage.DocumentManagement.UI
{
	public delegate void DMClassifyDockingHandler();
	
	/// <summary>
	/// This is a wrapper around the Syncfusion Docking Manager for docking the
	/// Classification Pane in the Document Management application.
	/// </summary>
	/// 
	public class DMClassifyDocking
	{
		private const int _HEIGHT_OFFSET = 22;
		private const int _WIDTH_OFFSET = 8;

		private Form _parentForm;
		private DockingManager _dockMngr;
		private Control _controlToDock;
		private UserControl _userControl;
		private bool _bResizeEventAdded;
		private Font _captionFont = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
		private SolidBrush _activeCaptionBrush = new SolidBrush(Color.FromArgb(156, 173, 214));
		private SolidBrush _inactiveCaptionBrush = new SolidBrush(Color.DarkGray);

		//event to Update Document Preview control if this doesn't get done, we have scrolling weirdness
		public event DMClassifyDockingHandler VisibilityUpdateEvent;

		public DMClassifyDocking(Form parentForm, UserControl userControl, Control ControlToDock)
		{
			_bResizeEventAdded = false;
			_parentForm			= parentForm;
			_userControl		= userControl;
			_controlToDock		= ControlToDock;
			Initialize();
		}

		private void SetVisibilityOnSeparateThread()
		{
			bool bVisible = GetVisibility();    
			_controlToDock.Visible = !bVisible;
            _dockMngr.SetDockVisibility(_controlToDock, !bVisible);  
		}

		private void OnSetVisibility(Object o, EventArgs e)
		{
			SetVisibilityOnSeparateThread();
		}

		public void SetVisibility()
		{
			if(_controlToDock.InvokeRequired)
			{
				_controlToDock.BeginInvoke(new EventHandler(OnSetVisibility), new Object[]{this, new EventArgs()});
				return;
			}
		
			SetVisibilityOnSeparateThread();
		}

		public bool GetVisibility()
		{
			return  _dockMngr.GetDockVisibility(_controlToDock);         
		}

		public void Hide()
		{
			_controlToDock.Visible = false;	
			_dockMngr.SetDockVisibility(_controlToDock, false);
		}

		public void Show()
		{
			_controlToDock.Visible = true;	
			_dockMngr.SetDockVisibility(_controlToDock, true);
		}

		public void AdjustSize()
		{
			if(!GetVisibility())
			{
				_userControl.Width  = _parentForm.ClientSize.Width;	
			    _userControl.Height = _parentForm.ClientSize.Height - _userControl.Top;
			}
			else
			{
				_userControl.Width  = _parentForm.ClientSize.Width - (_controlToDock.Width + _WIDTH_OFFSET);	
			    _userControl.Height = _controlToDock.Height + _HEIGHT_OFFSET;

				// Need to resize all that fill the ClientArea of the Panel with a refresh of two
				// layout items which affected larger TIR's for POLA
				// I was sizing user controls directly but I was told to
				// change this to refresh the controls instead.
				CommonUIFunctions.RefreshControls( _controlToDock.Controls);

			}
		}

		private void Initialize()
		{
			InitializeDockingControl();
			InitializeUserControl(); 
			RegisterEvents();   
		}

		private void InitializeDockingControl()
		{
			_controlToDock.Location = new System.Drawing.Point(688, 16);
			_controlToDock.Size = new System.Drawing.Size(272, 504);
			_controlToDock.TabIndex = 0;
			_parentForm.Controls.AddRange(new Control[] {_controlToDock});
			_dockMngr = new DockingManager();
			_dockMngr.DisallowFloating = true;
			_dockMngr.AutoHideEnabled = false;
			_dockMngr.HostForm = _parentForm;

			_parentForm.Closed += new EventHandler(ParentForm_Closed);

			// setting Persiststate to True makes the URLinks System Tray the parent of the Syncfusion DockingManager
			// and this allows to Dock the control to the desktop and it will follow the desktop around as we
			// change parents
			_dockMngr.PersistState = true;

			_dockMngr.DockControl(_controlToDock, _parentForm, DockingStyle.Right, 350);
            _dockMngr.SetDockLabel(_controlToDock, Sage.DocumentManagement.UI.Utils.StringConstants.ClassificationConstants.CLASSIFICATION_TITLE);
		}

		private void ParentForm_Closed(object sender, System.EventArgs arg)
		{
			UnRegisterEvents();
			_dockMngr.Dispose();
			_captionFont.Dispose();
			_activeCaptionBrush.Dispose();
			_inactiveCaptionBrush.Dispose();
		}
								   
		private void InitializeUserControl()
		{
			_userControl.Enabled = true;
			_userControl.Size = new Size(664, 724);
			_userControl.TabIndex = 0;
			_parentForm.Controls.Add(_userControl);
			_userControl.Dock = DockStyle.Left;
			_userControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_userControl.Width = _parentForm.ClientSize.Width;	
			_userControl.Height = _controlToDock.Height;

			
		}

		private void RegisterEvents()
		{
			// controlling draggin and floating
			_dockMngr.DragAllow += new DragAllowEventHandler(OnDragAllow_DocClassifyMngr);

			//visibility change
			_dockMngr.DockStateChanged += new DockStateChangeEventHandler(OnDockChanged_DocClassifyMngr);

			//activation changed and resize
			_dockMngr.DockControlActivated += new DockActivationChangedEventHandler(OnActivationChanged_DockClassifyMngr);
			_dockMngr.DockVisibilityChanged += new DockVisibilityChangedEventHandler(OnVisibilityChanged_DockClassifyMngr);

			// Controlling the way the caption(Visio rules for Classification pane tab title) displays and the color
			_dockMngr.ProvideGraphicsItems += new ProvideGraphicsItemsEventHandler(ProvideGraphicsItems_DockClassifyMngr);

			// hook up the parent paint event so we can do adjustments as necessary
			_parentForm.Paint += new PaintEventHandler(OnPaint_Parent);
		}

		private void UnRegisterEvents()
		{
			// controlling draggin and floating
			_dockMngr.DragAllow -= new DragAllowEventHandler(OnDragAllow_DocClassifyMngr);

			//visibility change
			_dockMngr.DockStateChanged -= new DockStateChangeEventHandler(OnDockChanged_DocClassifyMngr);

			//activation changed and resize
			_dockMngr.DockControlActivated -= new DockActivationChangedEventHandler(OnActivationChanged_DockClassifyMngr);
			_dockMngr.DockVisibilityChanged -= new DockVisibilityChangedEventHandler(OnVisibilityChanged_DockClassifyMngr);

			_dockMngr.ProvideGraphicsItems -= new ProvideGraphicsItemsEventHandler(ProvideGraphicsItems_DockClassifyMngr);

			// unhook the parent paint event 
			_parentForm.Paint -= new PaintEventHandler(OnPaint_Parent);
		}

		private void OnDragAllow_DocClassifyMngr(object sender, Syncfusion.Windows.Forms.Tools.DragAllowEventArgs e)
		{
			e.Cancel = true;
		}

		private void OnDockChanged_DocClassifyMngr(object sender, Syncfusion.Windows.Forms.Tools.DockStateChangeEventArgs e)
		{
			AdjustSize();
		}

		private void OnResize_DockClassifyMngr(object sender, System.EventArgs e)
		{
			AdjustSize();
		}


		private void OnPaint_Parent(object sender, PaintEventArgs e)
		{
			if(_bResizeEventAdded == false)
				AdjustSize();
		}

		private void OnActivationChanged_DockClassifyMngr(object sender, Syncfusion.Windows.Forms.Tools.DockActivationChangedEventArgs e)
		{
			if( _dockMngr.ActiveControl != null)
			{
				if(_bResizeEventAdded == false)
				{
					_dockMngr.ActiveControl.Resize += new EventHandler(OnResize_DockClassifyMngr);
					_bResizeEventAdded = true;
				}
				AdjustSize();
			}
		}

		private void OnVisibilityChanged_DockClassifyMngr(object sender, Syncfusion.Windows.Forms.Tools.DockVisibilityChangedEventArgs e)
		{
			// DMClassifyDockingHandler ensures that the preview image updates when making
			// the classification pane visible or not visible.
			if (VisibilityUpdateEvent != null)
				VisibilityUpdateEvent();

			// Let the AdjustSize run as normal
			AdjustSize();
		}
	
		private void ProvideGraphicsItems_DockClassifyMngr(object sender, Syncfusion.Windows.Forms.Tools.ProvideGraphicsItemsEventArgs arg)
		{
			arg.CaptionFont = _captionFont;

			if(arg.Control.ContainsFocus)
			{
				arg.CaptionBackground = _activeCaptionBrush;
				arg.CaptionForeground = Color.White;
			}
			else
			{
				arg.CaptionBackground = _inactiveCaptionBrush;
				arg.CaptionForeground = Color.BlanchedAlmond ;
			}
		}
	
		public Control DockedControl 
		{
			get
			{
				return _controlToDock;
			}
		}

		public DockingManager DockMan 
		{
			get
			{
				return _dockMngr;
			}
		}	

		public UserControl UserControlOCX
		{
			get
			{
				return _userControl; 
			}
		}

	}
}

// Stand-in for the Syncfusion.Windows.Forms namespace of the Syncfusion Windows Forms library:
// the advanced button and the popup container that drop-down controls show their lists and
// calendars in. Only the members the UI calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
	public enum ButtonAppearance
	{
		Classic
	}

	/// <summary>A push button with a choice of drawing style.</summary>
	public class ButtonAdv : Button
	{
		private ButtonAppearance _appearance = ButtonAppearance.Classic;

		public ButtonAppearance Appearance
		{
			get { return _appearance; }
			set
			{
				_appearance = value;
				FlatStyle = FlatStyle.Standard;
			}
		}

		public bool UseVisualStyle
		{
			get { return UseVisualStyleBackColor; }
			set { UseVisualStyleBackColor = value; }
		}
	}

	/// <summary>How a popup was closed: Done accepts what was chosen in it.</summary>
	public enum PopupCloseType
	{
		Done,
		Canceled
	}

	public class PopupClosedEventArgs : EventArgs
	{
		private readonly PopupCloseType _popupCloseType;

		public PopupClosedEventArgs(PopupCloseType popupCloseType)
		{
			_popupCloseType = popupCloseType;
		}

		public PopupCloseType PopupCloseType
		{
			get { return _popupCloseType; }
		}
	}

	public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);

	/// <summary>
	/// Shows one control in a drop-down window under its owner, and tells when it closes.
	/// </summary>
	public class PopupControlContainer
	{
		private ToolStripDropDown _dropDown;
		private ToolStripControlHost _host;
		private PopupCloseType _closeType = PopupCloseType.Canceled;

		/// <summary>Raised before the popup shows; cancelling it keeps the popup closed.</summary>
		public event CancelEventHandler BeforePopup;

		internal event PopupClosedEventHandler PopupClosed;

		public bool IsShowing()
		{
			return _dropDown != null && _dropDown.Visible;
		}

		public void HidePopup(PopupCloseType popupCloseType)
		{
			if (!IsShowing())
				return;
			_closeType = popupCloseType;
			_dropDown.Close();
		}

		/// <summary>
		/// Shows the content under the owner at the size asked for once BeforePopup has run; false when
		/// cancelled or already showing.
		/// </summary>
		internal bool ShowPopup(Control owner, Control content, Func<Size> popupSize, bool alignRight)
		{
			CancelEventArgs args = new CancelEventArgs();
			if (BeforePopup != null)
				BeforePopup(this, args);
			if (args.Cancel || IsShowing() || content == null)
				return false;

			if (_dropDown == null)
			{
				_dropDown = new ToolStripDropDown();
				_dropDown.Padding = Padding.Empty;
				_dropDown.AutoClose = true;
				_dropDown.Closed += new ToolStripDropDownClosedEventHandler(OnDropDownClosed);
			}
			if (_host == null || _host.Control != content || content.Parent != _dropDown)
			{
				if (_host != null)
					_dropDown.Items.Remove(_host);
				_host = new ToolStripControlHost(content);
				_host.AutoSize = false;
				_host.ControlAlign = ContentAlignment.TopLeft;
				_host.Margin = Padding.Empty;
				_host.Padding = Padding.Empty;
				_dropDown.Items.Add(_host);
			}
			Size size = popupSize();
			_host.Size = size;
			content.Size = size;
			content.Visible = true;

			_closeType = PopupCloseType.Canceled;
			_dropDown.Show(owner, new Point(alignRight ? owner.Width - size.Width : 0, owner.Height));
			return true;
		}

		private void OnDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// Mono's drop-down keeps the keyboard (menu mode) after Close() until Escape is pressed
			typeof(ToolStrip).GetProperty("KeyboardActive", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(_dropDown, false, null);
			PopupCloseType closeType = _closeType;
			_closeType = PopupCloseType.Canceled;
			if (PopupClosed != null)
				PopupClosed(this, new PopupClosedEventArgs(closeType));
		}
	}
}

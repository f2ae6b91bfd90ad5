using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
	class PanelThatIgnoresScrollWheel : Panel
	{
		internal PanelThatIgnoresScrollWheel() : base()
		{
		}

		internal void RefreshScrollDisplay()
		{
			base.AdjustFormScrollbars(true);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// we don't want to allow the Panel message handler to handle this event
		}
	};
}

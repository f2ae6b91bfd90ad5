using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// class doesn't provide any mouse and key event
	/// </summary>
	public class MouseAndKeyEventFilter: System.Windows.Forms.IMessageFilter
	{
		//for prohibit user from mouse and keyboard click
		public bool PreFilterMessage(ref System.Windows.Forms.Message m)
		{
			if( (m.Msg >= 0x0200 && m.Msg <= 0x020a) //from WM_MOUSEMOVE(0x0200) to WM_MOUSEWHEEL(0x020a), for mouse event
				|| (m.Msg >= 0x0100 && m.Msg <= 0x0109)) //for key event( 0x0100 to 0x0109)
				return true;
			else return false;
		}

		public MouseAndKeyEventFilter()
		{	}
	}
}

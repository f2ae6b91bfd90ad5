using System;
using System.Windows.Forms;

namespace Sage.DocumentManagement.UI
{
	/// <summary>
	/// One field of a stamp dialog: a panel holding the index label and its control. It keeps the
	/// position and width the dialog scales when its index panel is resized.
	/// </summary>
	public class StampDialogElement : System.Windows.Forms.Panel
	{
		private int _xPosition = 0;
		private int _yPosition = 0;
		private int _elementWidth = 0;

		public StampDialogElement()
		{
		}

		/// <summary>
		/// Gets or sets the unscaled horizontal position, in pixels.
		/// </summary>
		public int XPosition
		{
			get { return _xPosition; }
			set { _xPosition = value; }
		}

		/// <summary>
		/// Gets or sets the vertical position, in pixels.
		/// </summary>
		public int YPosition
		{
			get { return _yPosition; }
			set { _yPosition = value; }
		}

		/// <summary>
		/// Gets or sets the width the element is scaled from, in pixels.
		/// </summary>
		public int ElementWidth
		{
			get { return _elementWidth; }
			set { _elementWidth = value; }
		}
	}
}

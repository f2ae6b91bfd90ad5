using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Xml.XPath;

using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// Generate the image of a stamp from a StampLayout object.
	/// </summary>
	public class StampGenerator
	{
		private const string MeasureString = "M";

		private short _heightPixel;
		private short _widthPixel;

		private const int HorizontalSpacing = 5;

		//-----Stuff that is local to this class-----//
		private DocumentManager _docManager = null;
		private StampLayoutManager _layoutManager = null;
		//------End stuff local to class-----------//

		/// <summary>
		/// constructor to set the DocumentManager.
		/// </summary>
		/// <param name="dm">Instance of DocumentManager.</param>
		public StampGenerator(DocumentManager dm)
		{
			_docManager = dm;
		}

		/// <summary>
		/// The layout manager.
		/// </summary>
		public StampLayoutManager LayoutManager
		{
			get
			{
				if (_layoutManager == null)
				{
					_layoutManager = new StampLayoutManager();
				}

				return(_layoutManager);
			}
		}

		/// <summary>
		/// Create a stamp image by using the layout defined in a pre-loaded StampLayout object
		/// and return as a byte array.
		/// </summary>
		/// <param name="id">Id string of the stamp.</param>
		/// <param name="fillValue">true to display the index values in the stamp if any.</param>
		/// <returns>The bitmap of the stamp as a byte array.</returns>
		public byte[] GenerateStamp(string id, bool fillValue)
		{
			if(_docManager == null)
			{
				throw new DmBaseException(
					"DocumentManager object is not initialized in StampGenerator.", null);
			}

			StampLayout stamp = LayoutManager.GetStampById(id);
			if(stamp == null)
			{
				string errMsg = "Stamp "+ id + " is not defined in the stamp xml fiile in settings.";
				throw new ArgumentException(errMsg);
			}

			return GenerateStamp(stamp, fillValue);
		}

		/// <summary>
		/// Create a stamp image based on the layout defined in a pre-loaded StampLayout object
		/// and return as a byte array.
		/// </summary>
		/// <param name="stamp">The stamplayout object.</param>
		/// <param name="fillValue">true to display the index values in the stamp if any.</param>
		/// <returns>The bitmap of the stamp as a byte array.</returns>
		public byte[] GenerateStamp(StampLayout stamp, bool fillValue)
		{
			SetGraphicsUnit(MeasureString, stamp.DefaultFont, stamp.DefaultFontSize, stamp.DefaultFontStyle);

			DocumentTypeList types = _docManager.Settings.DocumentTypeList;
			IndexList allIndexArray = _docManager.Settings.IndexList;
			DMDocument document = _docManager.ActiveDocument;

			Bitmap imgBitmap = new Bitmap(stamp.Width*_widthPixel, stamp.Height*_heightPixel, PixelFormat.Format24bppRgb);
			Graphics graph = null;
			try
			{
				graph = Graphics.FromImage( imgBitmap );

				using (Brush whiteBrush = new SolidBrush(Color.White))
				{ graph.FillRectangle(whiteBrush, new Rectangle(0, 0,
					stamp.Width*_widthPixel, stamp.Height*_heightPixel));}

				foreach( StampElement element in stamp.Elements)
				{
					if(element is TextFieldElement)
					{
						if(!types.IsIndexActive(element.Id))
							continue;

						TextFieldElement fieldElement = (TextFieldElement)element;

						string indexValue = "";
						Alignment alignment = Alignment.Left;

						if(fillValue)
						{
							object docIndexValue = null;
							if (document != null)
							{
								docIndexValue = document.GetIndexValue(element.Id);
							}

							//if the stamp is for the receive page, and
							//the indexValue from the document is successfully extracted, use it.
							//Else, read the index value from the index in index stub.
							if(stamp.Id == "Received")
							{
								alignment = Alignment.Center;
								if(element.Id == "TS_DM_DateReceived")
								{
									if(docIndexValue != null)
									{
										indexValue =
											CypressTypeConverter.GetFormattedDateFromCypressDate(
											Convert.ToDouble(docIndexValue));
									}
								}
								else if(element.Id == "TS_Company")
								{
									IndexDataReader reader = new IndexDataReader(allIndexArray[element.Id], _docManager.ServiceManager);
									indexValue = reader.GetDefaultIndexValue();
								}
							}
							else
							{
								if(docIndexValue != null)
								{
									indexValue = (string)docIndexValue;
								}
							}
						}

						DrawTextFieldElement(graph, fieldElement, allIndexArray[element.Id], indexValue, alignment);
					}
					else if(element is TextElement)
					{
						TextElement textElement = (TextElement)element;
						DrawTextElement(graph, textElement);
					}
				}

				//To get the Image object, we have to save the bitmap into a stream and read it.
				byte[] bitmapData;
				using (MemoryStream ms = new MemoryStream())
				{
					imgBitmap.Save(ms, ImageFormat.Bmp);
					bitmapData = ms.ToArray();
				}

				return(bitmapData);
			}
			finally
			{
				if (graph != null) graph.Dispose();
				imgBitmap.Dispose();
			}
		}

		private void DrawTextFieldElement(Graphics graph,
			TextFieldElement element,
			Index index,
			string indexValue,
			Alignment alignment)
		{
			SolidBrush brush = new SolidBrush(element.Color);
			Font font = new Font(element.Font, element.FontSize, element.FontStyle);
			Pen linePen = new Pen(Color.Black, 2);
			try
			{

				int curXpos = element.Xposition*_widthPixel;
				int curYpos = element.Yposition*_heightPixel;
				int bottomYpos = curYpos;

				if(element.Label)
				{
					string labelText = index.Description;

					if(labelText.Length <= 0)
					{
						throw new ArgumentException(String.Format("The description field of Index {0} is not defined.", element.Id));
					}

					//Draw the label of the element.
					graph.DrawString( labelText, font, brush, curXpos, curYpos);
					SizeF labelSize = graph.MeasureString(labelText, font);

					curXpos += (int) labelSize.Width+HorizontalSpacing;

					//calculate the bottom position of the line
					bottomYpos = curYpos + (int)labelSize.Height + 1;
				}

				//Draw a line after the label
				if(element.FieldLine)
				{
					graph.DrawLine(linePen, curXpos, bottomYpos, (element.Xposition+element.FieldLength)*_widthPixel, bottomYpos);
				}

				if (indexValue != null && indexValue.Length > 0)
				{
					RectangleF textRect;
					if(alignment == Alignment.Center)
					{
						//Get the X position for text.
						SizeF size = graph.MeasureString(indexValue, font);
						float curSpacing =
							(((element.FieldLength * _widthPixel)
							- (curXpos - element.Xposition * _widthPixel))
							- size.Width)/2;

						textRect = new RectangleF(curXpos + curSpacing, curYpos,
							((element.Xposition + element.FieldLength) * _widthPixel) - curXpos - curSpacing,
							(bottomYpos - curYpos));
					}
					else
					{
						textRect = new RectangleF(curXpos,
							curYpos,
							(element.Xposition + element.FieldLength) * _widthPixel - curXpos,
							bottomYpos - curYpos);
					}

					graph.DrawString(indexValue, font, brush, textRect);
				}

			}
			finally
			{
				brush.Dispose();
				linePen.Dispose();
				font.Dispose();
			}
		}

		private void DrawTextElement(Graphics graph,
			TextElement element)
		{
			SolidBrush brush = new SolidBrush(element.Color);
			Font font = new Font(element.Font, element.FontSize, element.FontStyle);

			graph.DrawString(element.Text, font, brush,
				element.Xposition * _widthPixel, element.Yposition * _heightPixel );

			brush.Dispose();
			font.Dispose();
		}

		private void SetGraphicsUnit(string measureString, string font, short fontSize, FontStyle fontStyle)
		{
			//Create a Graphics instance using a dummy Image;
			Bitmap dummy = new Bitmap(200, 200);
			Graphics graph = Graphics.FromImage(dummy);

			//Find out the size of a sample string using the given font.
			// This information will be used to decide the pixels of the stamp/
			Font testFont = new Font(font, fontSize, fontStyle);
			SizeF testResult = graph.MeasureString(measureString, testFont);

			//Calculate the required unit in pixel for the stamp
			_heightPixel = (short) testResult.Height;
			_widthPixel = (short) testResult.Width;

			graph.Dispose();
			dummy.Dispose();
			testFont.Dispose();
		}

		public enum Alignment : int
		{
			Left = 0,
			Center = 1
		}

	}



}

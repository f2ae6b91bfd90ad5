using System;
using System.Web;
using System.Timers;
using System.Net.Sockets;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Runtime;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace Sage.DocumentManagement.Common
{
	public class GDIConverter
	{
		public GDIConverter()
		{
		}
	
		/// <summary>Converts a .NET Bitmap object into a byte array containing BMP data.</summary>
		/// <param name="bitmapData">The byte array from the file.</param>
		/// <returns>The BMP data.</returns>
		public static byte[] ConvertBitmap2GDI(byte[] bitmapData)
		{
			// GDI+ reads the image from its stream while the bitmap lives, so the stream stays open until then
			MemoryStream stream = new MemoryStream(bitmapData);
			Bitmap bitmap = new Bitmap(stream);

			IntPtr hdc, hdcmem;
			IntPtr temp;
			IntPtr hSource = WindowGDI32.CreateDC("DISPLAY",
				IntPtr.Zero,
				IntPtr.Zero,
				IntPtr.Zero);
			hdcmem = WindowGDI32.CreateCompatibleDC(hSource);
			WindowGDI32.DeleteDC(hSource);
			BITMAPINFOHEADER bi = new BITMAPINFOHEADER();

			bi.biBitCount = 24;
			bi.biClrImportant = 0;
			bi.biClrUsed = 0;
			bi.biCompression = 0;
			bi.biHeight = bitmap.Height;
			bi.biPlanes = 1;
			bi.biSize = Marshal.SizeOf(bi);
			bi.biSizeImage = 0;
			bi.biWidth = bitmap.Width;
			bi.biXPelsPerMeter = (int)(bitmap.HorizontalResolution * 39.37);
			bi.biYPelsPerMeter = (int)(bitmap.VerticalResolution * 39.37);

			int iSize = bi.biSize;
			hdc = Marshal.AllocHGlobal(iSize);
			if(hdc != IntPtr.Zero)
			{ // Initialize the bitmap info header
								
				Marshal.WriteInt32(hdc,0,Marshal.SizeOf(bi)); 
				Marshal.WriteInt32(hdc,4,bi.biWidth); 
				Marshal.WriteInt32(hdc,8,bi.biHeight); 
				Marshal.WriteInt16(hdc,12,(short)1); 
				Marshal.WriteInt16(hdc,14,(short)24); 
				Marshal.WriteInt32(hdc,16,0); Marshal.WriteInt32(hdc,20,0);
				Marshal.WriteInt32(hdc,24,bi.biXPelsPerMeter); 
				Marshal.WriteInt32(hdc,28,bi.biYPelsPerMeter); 
				Marshal.WriteInt32(hdc,32,bi.biClrUsed); 
				Marshal.WriteInt32(hdc,36,bi.biClrImportant);
			}

			IntPtr hbitmap = bitmap.GetHbitmap();

			// Size of the image when dumped to memory
			WindowGDI32.GetDIBits(hdcmem, hbitmap, 0,bi.biHeight,IntPtr.Zero,hdc,0); 
			iSize = iSize + Marshal.ReadInt32(hdc,20);//sizeImage

			temp = Marshal.ReAllocHGlobal(hdc, (IntPtr)iSize); 
			if (temp != IntPtr.Zero) 
			{
				hdc = temp;
			} 
			else 
			{
				Marshal.FreeHGlobal(hdc);
				WindowGDI32.DeleteDC(hdcmem);
			} // fill the buffer with bits

			int iBits = WindowGDI32.GetDIBits(hdcmem,
				hbitmap,
				0,
				// Start scan line
				bi.biHeight,
				// Number of scan lines
				(System.IntPtr) (hdc.ToInt64() + bi.biSize),
				// Pointer array offset
				hdc,
				// The output buffer
				0); // Output format
			WindowGDI32.DeleteObject(hbitmap);
      
			if (iBits == 0) 
			{ 
				Marshal.FreeHGlobal(hdc);
				WindowGDI32.DeleteDC(hdcmem);
				return null;
			}
      
			WindowGDI32.DeleteDC(hdcmem);
			// Allocate and copy result into a managed byte array
			byte[] gdiBitmap = new byte[iSize];
			Marshal.Copy(hdc,gdiBitmap,0,iSize);
			Marshal.FreeHGlobal(hdc);

			bitmap.Dispose();
			stream.Close();

			return gdiBitmap;
		}
	}
}

/*
 * Declares P/Invoke entry points into gdi32 and explicit-layout classes matching the 40-byte Win32
 * BITMAPINFOHEADER, which GDIConverter uses to read a bitmap's bits into unmanaged memory. Handles
 * from CreateDC and CreateCompatibleDC must be released with DeleteDC, and GDI objects with
 * DeleteObject.
 */
using System;
using System.Runtime.InteropServices;

namespace Sage.DocumentManagement.Common
{
	/// <summary>
	/// The offsets mirror the native struct, so Marshal.SizeOf gives 40, and the field offsets must
	/// not change.
	/// </summary>
	[StructLayout(LayoutKind.Explicit), Serializable()]
	public class BITMAPINFOHEADER 
	{ 
		[FieldOffset(0)] public Int32 biSize; 
		[FieldOffset(4)] public Int32 biWidth; 
		[FieldOffset(8)] public Int32 biHeight; 
		[FieldOffset(12)] public Int16 biPlanes; 
		[FieldOffset(14)] public Int16 biBitCount; 
		[FieldOffset(16)] public Int32 biCompression;
		[FieldOffset(20)] public Int32 biSizeImage;
		[FieldOffset(24)] public Int32 biXPelsPerMeter;
		[FieldOffset(28)] public Int32 biYPelsPerMeter;
		[FieldOffset(32)] public Int32 biClrUsed; 
		[FieldOffset(36)] public Int32 biClrImportant;
	} 

	/// <summary>
	/// The same header, followed at offset 40 by one 32-bit color table entry.
	/// </summary>
	[StructLayout(LayoutKind.Explicit), Serializable()]
	public class BITMAPINFO 
	{
		[FieldOffset(0)] public Int32 biSize; 
		[FieldOffset(4)] public Int32 biWidth;
		[FieldOffset(8)] public Int32 biHeight; 
		[FieldOffset(12)] public Int16 biPlanes;
		[FieldOffset(14)] public Int16 biBitCount; 
		[FieldOffset(16)] public Int32 biCompression; 
		[FieldOffset(20)] public Int32 biSizeImage; 
		[FieldOffset(24)] public Int32 biXPelsPerMeter; 
		[FieldOffset(28)] public Int32 biYPelsPerMeter;
		[FieldOffset(32)] public Int32 biClrUsed;
		[FieldOffset(36)] public Int32 biClrImportant; 
		[FieldOffset(40)] public Int32 colors;
	} 

	public class WindowGDI32
	{
		public const int DIB_RGB_COLORS  = 0; // color table in RGBs
		public const int BI_RGB = 0;

		/// <summary>
		/// When lpvBits is null, GDI fills the header at lpbmi, including its image size, without
		/// copying pixels; GDIConverter relies on this to size its buffer.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern int GetDIBits(IntPtr hdc, 
			IntPtr hbmp, int uStartScan, 
			int cScanLines, IntPtr lpvBits, 
			IntPtr lpbmi, int uUsage);

		[DllImport("gdi32")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32", CharSet=CharSet.Auto)]
		public static extern IntPtr CreateDC([MarshalAs(UnmanagedType.LPTStr)] string lpDriverName, 
			IntPtr lpDeviceName, IntPtr lpOutput,
			IntPtr lpInitData);

		[DllImport("gdi32")]
		public static extern int DeleteDC(IntPtr hdc);   

		[DllImport("gdi32")]
		public static extern int DeleteObject(IntPtr hObject);
	}
}

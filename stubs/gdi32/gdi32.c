/* Stand-in for Windows' gdi32 (the graphics device interface), which this machine lacks: the five calls that
 * Sage.DocumentManagement.Common's WindowGDI32 declares, joined to that assembly alone by the Mono dllmap
 * Sage.DocumentManagement.Common.dll.config beside it. There is no display device: a DC is a token.
 * Under Mono Bitmap.GetHbitmap hands back a libgdiplus bitmap; GetDIBits reads its size and pixels through
 * libgdiplus into the 24-bit bottom-up DIB that the BITMAPINFOHEADER asks for. */
#include <stdint.h>
#include <stddef.h>

typedef struct {
	int32_t biSize, biWidth, biHeight;
	int16_t biPlanes, biBitCount;
	int32_t biCompression, biSizeImage, biXPelsPerMeter, biYPelsPerMeter, biClrUsed, biClrImportant;
} BITMAPINFOHEADER;

/* libgdiplus (GpStatus 0 = Ok) */
extern int GdipGetImageWidth(void *image, uint32_t *width);
extern int GdipGetImageHeight(void *image, uint32_t *height);
extern int GdipBitmapGetPixel(void *bitmap, int x, int y, uint32_t *argb);
extern int GdipDisposeImage(void *image);

static int display;

void *CreateDC(const void *driver, const void *device, const void *output, const void *initData)
{
	return &display;
}

void *CreateCompatibleDC(void *hdc)
{
	return &display;
}

int DeleteDC(void *hdc)
{
	return 1;
}

/* Only bitmaps: the libgdiplus copy that Bitmap.GetHbitmap made. */
int DeleteObject(void *hObject)
{
	return GdipDisposeImage(hObject) == 0;
}

/* Only 24-bit RGB DIBs. With no bits, fills in biSizeImage; else copies scan lines from uStartScan
 * (0 = the bottom row) and returns how many it copied, 0 on failure. */
int GetDIBits(void *hdc, void *hbmp, int uStartScan, int cScanLines, void *lpvBits, BITMAPINFOHEADER *lpbmi, int uUsage)
{
	uint32_t width, height, argb;
	int32_t stride, line, x, y;
	uint8_t *row;

	if (lpbmi == NULL || lpbmi->biBitCount != 24 || GdipGetImageWidth(hbmp, &width) != 0
		|| GdipGetImageHeight(hbmp, &height) != 0)
		return 0;
	stride = ((int32_t)width * 3 + 3) & ~3;
	lpbmi->biSizeImage = stride * (int32_t)height;
	if (lpvBits == NULL)
		return (int)height;
	for (line = 0; line < cScanLines && uStartScan + line < (int32_t)height; line++) {
		y = (int32_t)height - 1 - (uStartScan + line);
		row = (uint8_t *)lpvBits + (size_t)line * stride;
		for (x = 0; x < (int32_t)width; x++) {
			if (GdipBitmapGetPixel(hbmp, x, y, &argb) != 0)
				return 0;
			row[x * 3] = argb & 0xff;
			row[x * 3 + 1] = (argb >> 8) & 0xff;
			row[x * 3 + 2] = (argb >> 16) & 0xff;
		}
	}
	return line;
}

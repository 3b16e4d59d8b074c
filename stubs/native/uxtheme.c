/* Stand-in for the Windows uxtheme.dll under Mono: DrawThemeParentBackground paints the plain
 * background colour. Mono hands the program libgdiplus's graphics object as the device context,
 * so the context is released, the graphics cleared, and the context taken again for the caller. */
#include <stdint.h>

typedef void GpGraphics;
extern int GdipReleaseDC(GpGraphics *graphics, void *hdc);
extern int GdipGraphicsClear(GpGraphics *graphics, uint32_t argb);
extern int GdipGetDC(GpGraphics *graphics, void **hdc);

int DrawThemeParentBackground(void *hwnd, void *hdc, void *rect)
{
    void *dc;
    (void)hwnd;
    (void)rect;
    GdipReleaseDC(hdc, hdc);
    GdipGraphicsClear(hdc, 0xFFFFFFFF);
    GdipGetDC(hdc, &dc);
    return 0;
}

/* Stand-in for user32.dll (DestroyIcon) under Mono, loaded through the dllmap in
   GalroRo.Windows.API.dll.config: an HICON is a libgdiplus image, freed by GdipDisposeImage. */
#include <stdint.h>
#include "hicon.h"

int32_t DestroyIcon(void *hIcon)
{
	int (*dispose)(void *) = hicon_gdip("GdipDisposeImage");
	if (!hIcon || !dispose) return 0;
	return dispose(hIcon) == 0;
}

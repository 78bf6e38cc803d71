/* Stand-in helper for stubs/win32 (shell32.c, user32.c, mpr.c, kernel32_drive.c): UTF-16 strings
   from CharSet.Unicode declarations turned into the UTF-8 paths POSIX calls take. */
#ifndef W32S_WSTR_H
#define W32S_WSTR_H
#include <stdint.h>
#include <stdlib.h>

/* Returns a malloc'd UTF-8 copy of the UTF-16 string ws (up to len units, or to its NUL when len < 0). */
static char *w32s_utf8(const uint16_t *ws, long len)
{
	long i;
	char *s, *p;
	if (!ws) return NULL;
	if (len < 0) { len = 0; while (ws[len]) len++; }
	s = p = malloc(len * 3 + 1);
	for (i = 0; i < len; i++) {
		uint32_t c = ws[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && ws[i + 1] >= 0xDC00 && ws[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (ws[++i] - 0xDC00);
		if (c < 0x80) *p++ = (char)c;
		else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
		else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
		else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
	}
	*p = 0;
	return s;
}
#endif

/* Shared helpers of the stubs/win32 stand-in for Windows DLLs under Mono: UTF-16 <-> UTF-8,
 * Win32 paths to POSIX paths, and Win32 error codes. Mono reads errno after a
 * [DllImport(SetLastError = true)] call, so a function fails by setting errno to the Win32
 * code (w32_fail) and Marshal.GetLastWin32Error returns it. */
#ifndef WIN32STUB_H
#define WIN32STUB_H

#include <errno.h>
#include <stddef.h>
#include <stdint.h>
#include <string.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;
typedef void *HANDLE;

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define W32_PATH_MAX 4096

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_SAME_DEVICE 17
#define ERROR_NO_MORE_FILES 18
#define ERROR_WRITE_PROTECT 19
#define ERROR_SHARING_VIOLATION 32
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_DISK_FULL 112
#define ERROR_INVALID_NAME 123
#define ERROR_DIR_NOT_EMPTY 145
#define ERROR_ALREADY_EXISTS 183
#define ERROR_FILENAME_EXCED_RANGE 206
#define ERROR_DIRECTORY 267

/* Sets the Win32 error code as errno (read by Mono as the last error) and returns fail. */
#define w32_fail(code, fail) (errno = (code), (fail))

/* The Win32 error code for an errno left by a POSIX call. */
static inline int w32_error_from_errno(int e)
{
	switch (e) {
	case ENOENT: return ERROR_FILE_NOT_FOUND;
	case ENOTDIR: return ERROR_PATH_NOT_FOUND;
	case EACCES: case EPERM: case EISDIR: return ERROR_ACCESS_DENIED;
	case EEXIST: return ERROR_ALREADY_EXISTS;
	case ENOTEMPTY: return ERROR_DIR_NOT_EMPTY;
	case ENAMETOOLONG: return ERROR_FILENAME_EXCED_RANGE;
	case EXDEV: return ERROR_NOT_SAME_DEVICE;
	case EROFS: return ERROR_WRITE_PROTECT;
	case EBUSY: return ERROR_SHARING_VIOLATION;
	case ENOSPC: return ERROR_DISK_FULL;
	case EINVAL: return ERROR_INVALID_PARAMETER;
	}
	return ERROR_ACCESS_DENIED;
}

/* UTF-16 (zero-ended) to UTF-8 in out (size cap). Returns the byte length, or -1 when it
 * does not fit. */
static inline int w32_utf16_to_utf8(const WCHAR *in, char *out, size_t cap)
{
	size_t n = 0;
	for (; *in; in++) {
		uint32_t c = *in;
		if (c >= 0xD800 && c < 0xDC00 && in[1] >= 0xDC00 && in[1] < 0xE000) {
			c = 0x10000 + ((c - 0xD800) << 10) + (in[1] - 0xDC00);
			in++;
		}
		if (n + 5 > cap)
			return -1;
		if (c < 0x80) {
			out[n++] = (char)c;
		} else if (c < 0x800) {
			out[n++] = (char)(0xC0 | (c >> 6));
			out[n++] = (char)(0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			out[n++] = (char)(0xE0 | (c >> 12));
			out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
			out[n++] = (char)(0x80 | (c & 0x3F));
		} else {
			out[n++] = (char)(0xF0 | (c >> 18));
			out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
			out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
			out[n++] = (char)(0x80 | (c & 0x3F));
		}
	}
	out[n] = 0;
	return (int)n;
}

/* UTF-8 to UTF-16 in out (cap units, zero-ended). Returns the unit count without the end,
 * or the units needed including the end when it does not fit. Bad bytes become U+FFFD. */
static inline size_t w32_utf8_to_utf16(const char *in, WCHAR *out, size_t cap, int *fits)
{
	const unsigned char *s = (const unsigned char *)in;
	size_t n = 0;
	while (*s) {
		uint32_t c = *s++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		if (c >= 0x80 && more == 0)
			c = 0xFFFD;
		else if (more)
			c &= 0x3F >> more;
		for (; more && (*s & 0xC0) == 0x80; more--)
			c = (c << 6) | (*s++ & 0x3F);
		if (more)
			c = 0xFFFD;
		if (c >= 0x10000) {
			if (n + 2 < cap) {
				out[n] = (WCHAR)(0xD800 + ((c - 0x10000) >> 10));
				out[n + 1] = (WCHAR)(0xDC00 + ((c - 0x10000) & 0x3FF));
			}
			n += 2;
		} else {
			if (n + 1 < cap)
				out[n] = (WCHAR)c;
			n++;
		}
	}
	*fits = n < cap;
	if (*fits)
		out[n] = 0;
	return *fits ? n : n + 1;
}

/* A Win32 path to a POSIX path in out: drops the "\\?\" prefix and turns '\' into '/'.
 * Returns 0, or -1 with errno set to ERROR_FILENAME_EXCED_RANGE. */
static inline int w32_path(const WCHAR *in, char *out)
{
	if (in[0] == '\\' && in[1] == '\\' && in[2] == '?' && in[3] == '\\')
		in += 4;
	if (w32_utf16_to_utf8(in, out, W32_PATH_MAX) < 0)
		return w32_fail(ERROR_FILENAME_EXCED_RANGE, -1);
	for (char *p = out; *p; p++)
		if (*p == '\\')
			*p = '/';
	return 0;
}

#endif

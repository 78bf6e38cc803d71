/* Stand-in for the kernel32.dll functions that GalroRo.Interior.IO's LongPath classes declare
 * (LongPath/Interop/NativeMethods.cs): FindFirstFileW, FindNextFileW, FindClose,
 * GetFileAttributesW, GetFullPathNameW, MoveFileW, DeleteFileW, CopyFileW, CreateFileW.
 * Windows has no such library under Mono; GalroRo.Interior.IO.dll.config maps kernel32.dll to
 * libwin32stub.so, and these do the same work with POSIX calls on the Win32 paths the C# side
 * passes (UTF-16, "\\?\" prefix, '\' separators; see w32_path). Failures leave the Win32 error
 * code in errno. A CreateFileW handle is a POSIX file descriptor: Mono's FileStream accepts
 * only handles Mono opened itself. */
#define _GNU_SOURCE
#include "win32stub.h"

#include <dirent.h>
#include <fcntl.h>
#include <fnmatch.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct {
	DWORD dwLowDateTime;
	DWORD dwHighDateTime;
} FILETIME;

/* Same layout as NativeMethods.WIN32_FIND_DATA (CharSet.Unicode). */
typedef struct {
	DWORD dwFileAttributes;
	FILETIME ftCreationTime;
	FILETIME ftLastAccessTime;
	FILETIME ftLastWriteTime;
	DWORD nFileSizeHigh;
	DWORD nFileSizeLow;
	DWORD dwReserved0;
	DWORD dwReserved1;
	WCHAR cFileName[260];
	WCHAR cAlternateFileName[14];
} WIN32_FIND_DATAW;

#define FILE_ATTRIBUTE_READONLY 0x01
#define FILE_ATTRIBUTE_HIDDEN 0x02
#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define FILE_ATTRIBUTE_NORMAL 0x80
#define INVALID_FILE_ATTRIBUTES 0xFFFFFFFFu
#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u

/* A find handle: the folder (ending in '/', or empty for the current one) and the name
 * pattern; dir is NULL when the name had no wildcard and its one entry was returned. */
typedef struct {
	DIR *dir;
	char folder[W32_PATH_MAX];
	char pattern[NAME_MAX + 1];
} find_t;

/* The Win32 code for errno after a call on path; a missing parent folder is
 * ERROR_PATH_NOT_FOUND, as on Windows. */
static int path_error(const char *path)
{
	int e = errno;
	char parent[W32_PATH_MAX];
	struct stat st;
	char *slash;

	strcpy(parent, path);
	slash = strrchr(parent, '/');
	if (e == ENOENT && slash && slash != parent) {
		*slash = 0;
		if (stat(parent, &st) != 0 || !S_ISDIR(st.st_mode))
			return ERROR_PATH_NOT_FOUND;
	}
	return w32_error_from_errno(e);
}

/* 100-nanosecond intervals since 1601-01-01 UTC. */
static FILETIME filetime(struct timespec ts)
{
	uint64_t t = (uint64_t)(ts.tv_sec + 11644473600LL) * 10000000u + (uint64_t)ts.tv_nsec / 100;
	FILETIME ft = { (DWORD)t, (DWORD)(t >> 32) };
	return ft;
}

/* Names starting with '.' count as hidden, files without owner write as read-only. */
static DWORD attributes(const char *path, const struct stat *st)
{
	const char *name = strrchr(path, '/') ? strrchr(path, '/') + 1 : path;
	DWORD a = S_ISDIR(st->st_mode) ? FILE_ATTRIBUTE_DIRECTORY : 0;

	if (!(st->st_mode & S_IWUSR))
		a |= FILE_ATTRIBUTE_READONLY;
	if (name[0] == '.')
		a |= FILE_ATTRIBUTE_HIDDEN;
	return a ? a : FILE_ATTRIBUTE_NORMAL;
}

/* stat follows links; a dangling link is still listed, from lstat. */
static int stat_entry(const char *path, struct stat *st)
{
	return stat(path, st) == 0 || lstat(path, st) == 0 ? 0 : -1;
}

/* Fills data for the entry name of f's folder; -1 when it is gone. Linux keeps no birth
 * time, so creation is the earlier of the change and write times. */
static int fill(const find_t *f, const char *name, WIN32_FIND_DATAW *data)
{
	char path[W32_PATH_MAX];
	struct stat st;
	int fits;

	if ((size_t)snprintf(path, sizeof path, "%s%s", f->folder, name) >= sizeof path || stat_entry(path, &st) != 0)
		return -1;
	memset(data, 0, sizeof *data);
	data->dwFileAttributes = attributes(path, &st);
	data->ftCreationTime = filetime(st.st_ctim.tv_sec < st.st_mtim.tv_sec ? st.st_ctim : st.st_mtim);
	data->ftLastAccessTime = filetime(st.st_atim);
	data->ftLastWriteTime = filetime(st.st_mtim);
	if (!S_ISDIR(st.st_mode)) {
		data->nFileSizeHigh = (DWORD)((uint64_t)st.st_size >> 32);
		data->nFileSizeLow = (DWORD)st.st_size;
	}
	w32_utf8_to_utf16(name, data->cFileName, 260, &fits);
	return 0;
}

BOOL FindNextFileW(HANDLE hFindFile, WIN32_FIND_DATAW *lpFindFileData)
{
	find_t *f = hFindFile;
	struct dirent *de;

	memset(lpFindFileData, 0, sizeof *lpFindFileData);
	if (f->dir) {
		for (errno = 0; (de = readdir(f->dir)) != NULL; errno = 0) {
			if (fnmatch(f->pattern, de->d_name, FNM_CASEFOLD) == 0 && fill(f, de->d_name, lpFindFileData) == 0)
				return 1;
		}
		if (errno)
			return w32_fail(w32_error_from_errno(errno), 0);
	}
	return w32_fail(ERROR_NO_MORE_FILES, 0);
}

BOOL FindClose(HANDLE hFindFile)
{
	find_t *f = hFindFile;

	if (f->dir)
		closedir(f->dir);
	free(f);
	return 1;
}

/* The last path part is a pattern with * and ? (matched without case), or one name. */
HANDLE FindFirstFileW(const WCHAR *lpFileName, WIN32_FIND_DATAW *lpFindFileData)
{
	char path[W32_PATH_MAX];
	find_t *f;
	char *name;
	int code;

	memset(lpFindFileData, 0, sizeof *lpFindFileData);
	if (w32_path(lpFileName, path) != 0)
		return INVALID_HANDLE_VALUE;
	name = strrchr(path, '/') ? strrchr(path, '/') + 1 : path;
	if (strlen(name) > NAME_MAX)
		return w32_fail(ERROR_FILENAME_EXCED_RANGE, INVALID_HANDLE_VALUE);
	if (!*name)
		return w32_fail(ERROR_FILE_NOT_FOUND, INVALID_HANDLE_VALUE);

	f = calloc(1, sizeof *f);
	strcpy(f->pattern, name);
	*name = 0;
	strcpy(f->folder, path);

	if (!strpbrk(f->pattern, "*?")) {
		if (fill(f, f->pattern, lpFindFileData) == 0)
			return f;
		strcat(path, f->pattern);
		code = path_error(path);
		free(f);
		return w32_fail(code, INVALID_HANDLE_VALUE);
	}

	f->dir = opendir(f->folder[0] ? f->folder : ".");
	if (!f->dir) {
		code = errno == ENOENT || errno == ENOTDIR ? ERROR_PATH_NOT_FOUND : w32_error_from_errno(errno);
		free(f);
		return w32_fail(code, INVALID_HANDLE_VALUE);
	}
	if (FindNextFileW(f, lpFindFileData))
		return f;
	code = errno == ERROR_NO_MORE_FILES ? ERROR_FILE_NOT_FOUND : errno;
	FindClose(f);
	return w32_fail(code, INVALID_HANDLE_VALUE);
}

DWORD GetFileAttributesW(const WCHAR *lpFileName)
{
	char path[W32_PATH_MAX];
	struct stat st;

	if (w32_path(lpFileName, path) != 0)
		return INVALID_FILE_ATTRIBUTES;
	if (stat_entry(path, &st) != 0)
		return w32_fail(path_error(path), INVALID_FILE_ATTRIBUTES);
	return attributes(path, &st);
}

/* Joins a relative path to the current folder and resolves "." and "..". Returns the length,
 * or the buffer size needed (terminator included) when nBufferLength is too small. */
DWORD GetFullPathNameW(const WCHAR *lpFileName, DWORD nBufferLength, WCHAR *lpBuffer, WCHAR **lpFilePart)
{
	char path[W32_PATH_MAX], full[W32_PATH_MAX];
	char *part, *save, *slash;
	size_t n = 0, len;
	int trail, fits;

	if (w32_path(lpFileName, path) != 0)
		return 0;
	if (!path[0])
		return w32_fail(ERROR_INVALID_NAME, 0);
	trail = path[strlen(path) - 1] == '/';
	full[0] = 0;
	if (path[0] != '/') {
		if (!getcwd(full, sizeof full))
			return w32_fail(w32_error_from_errno(errno), 0);
		n = strcmp(full, "/") == 0 ? 0 : strlen(full);
	}
	for (part = strtok_r(path, "/", &save); part; part = strtok_r(NULL, "/", &save)) {
		if (strcmp(part, ".") == 0)
			continue;
		if (strcmp(part, "..") == 0) {
			slash = strrchr(full, '/');
			n = slash ? (size_t)(slash - full) : 0;
			full[n] = 0;
			continue;
		}
		if (n + strlen(part) + 2 >= sizeof full)
			return w32_fail(ERROR_FILENAME_EXCED_RANGE, 0);
		full[n++] = '/';
		strcpy(full + n, part);
		n += strlen(part);
	}
	if (n == 0 || trail)
		strcpy(full + n, "/");

	len = w32_utf8_to_utf16(full, lpBuffer, nBufferLength, &fits);
	if (fits && lpFilePart) {
		*lpFilePart = NULL;
		for (size_t i = 0; i < len; i++)
			if (lpBuffer[i] == '/' && i + 1 < len)
				*lpFilePart = lpBuffer + i + 1;
	}
	return (DWORD)len;
}

/* Windows does not replace an existing destination; renaming a name to itself (or to
 * another spelling of the same file) is allowed. */
BOOL MoveFileW(const WCHAR *lpExistingFileName, const WCHAR *lpNewFileName)
{
	char src[W32_PATH_MAX], dst[W32_PATH_MAX];
	struct stat ss, ds;

	if (w32_path(lpExistingFileName, src) != 0 || w32_path(lpNewFileName, dst) != 0)
		return 0;
	if (lstat(src, &ss) != 0)
		return w32_fail(path_error(src), 0);
	if (lstat(dst, &ds) == 0 && !(ds.st_dev == ss.st_dev && ds.st_ino == ss.st_ino))
		return w32_fail(ERROR_ALREADY_EXISTS, 0);
	if (rename(src, dst) != 0)
		return w32_fail(path_error(dst), 0);
	return 1;
}

/* Folders are refused with ERROR_ACCESS_DENIED, as on Windows. */
BOOL DeleteFileW(const WCHAR *lpFileName)
{
	char path[W32_PATH_MAX];
	struct stat st;

	if (w32_path(lpFileName, path) != 0)
		return 0;
	if (lstat(path, &st) != 0)
		return w32_fail(path_error(path), 0);
	if (S_ISDIR(st.st_mode))
		return w32_fail(ERROR_ACCESS_DENIED, 0);
	if (unlink(path) != 0)
		return w32_fail(path_error(path), 0);
	return 1;
}

/* Copies the data, permissions and times. An existing destination gives ERROR_FILE_EXISTS
 * when bFailIfExists, copying a file onto itself ERROR_SHARING_VIOLATION. */
BOOL CopyFileW(const WCHAR *lpExistingFileName, const WCHAR *lpNewFileName, BOOL bFailIfExists)
{
	char src[W32_PATH_MAX], dst[W32_PATH_MAX], buf[65536];
	struct stat ss, ds;
	int in, out, code = 0;
	ssize_t r;

	if (w32_path(lpExistingFileName, src) != 0 || w32_path(lpNewFileName, dst) != 0)
		return 0;
	if ((in = open(src, O_RDONLY | O_CLOEXEC)) < 0)
		return w32_fail(path_error(src), 0);
	fstat(in, &ss);
	if (S_ISDIR(ss.st_mode) || (stat(dst, &ds) == 0 && ds.st_dev == ss.st_dev && ds.st_ino == ss.st_ino)) {
		close(in);
		return w32_fail(S_ISDIR(ss.st_mode) ? ERROR_ACCESS_DENIED : ERROR_SHARING_VIOLATION, 0);
	}
	out = open(dst, O_WRONLY | O_CREAT | O_TRUNC | O_CLOEXEC | (bFailIfExists ? O_EXCL : 0), ss.st_mode & 0777);
	if (out < 0) {
		code = errno == EEXIST ? ERROR_FILE_EXISTS : path_error(dst);
		close(in);
		return w32_fail(code, 0);
	}
	while ((r = read(in, buf, sizeof buf)) > 0) {
		if (write(out, buf, (size_t)r) != r) {
			r = -1;
			break;
		}
	}
	if (r < 0)
		code = w32_error_from_errno(errno);
	futimens(out, (struct timespec[2]){ ss.st_atim, ss.st_mtim });
	close(in);
	if (close(out) != 0 && !code)
		code = w32_error_from_errno(errno);
	return code ? w32_fail(code, 0) : 1;
}

/* dwCreationDisposition 1-5: CREATE_NEW, CREATE_ALWAYS, OPEN_EXISTING, OPEN_ALWAYS,
 * TRUNCATE_EXISTING. Share mode, security and flags have no POSIX counterpart here. */
HANDLE CreateFileW(const WCHAR *lpFileName, DWORD dwDesiredAccess, DWORD dwShareMode, void *lpSecurityAttributes,
	DWORD dwCreationDisposition, DWORD dwFlagsAndAttributes, HANDLE hTemplateFile)
{
	static const int create[] = { 0, O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC };
	char path[W32_PATH_MAX];
	int access, fd;

	if (w32_path(lpFileName, path) != 0)
		return INVALID_HANDLE_VALUE;
	if (dwCreationDisposition < 1 || dwCreationDisposition > 5)
		return w32_fail(ERROR_INVALID_PARAMETER, INVALID_HANDLE_VALUE);
	access = (dwDesiredAccess & GENERIC_WRITE) ? ((dwDesiredAccess & GENERIC_READ) ? O_RDWR : O_WRONLY) : O_RDONLY;
	fd = open(path, access | create[dwCreationDisposition] | O_CLOEXEC, 0666);
	if (fd < 0)
		return w32_fail(errno == EEXIST ? ERROR_FILE_EXISTS : path_error(path), INVALID_HANDLE_VALUE);
	return (HANDLE)(intptr_t)fd;
}

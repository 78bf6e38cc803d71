/* Stand-in for shell32.dll (SHGetFileInfoW, SHFileOperationW) under Mono, loaded through the
   dllmap in GalroRo.Windows.API.dll.config. Icons come back as blank libgdiplus icons; deleting
   with FOF_ALLOWUNDO moves the files to the freedesktop trash ($XDG_DATA_HOME/Trash). */
#include "win32stub.h"
#include "hicon.h"

#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define SHGFI_SMALLICON 0x1
#define SHGFI_USEFILEATTRIBUTES 0x10
#define SHGFI_ICON 0x100
#define FO_DELETE 3
#define FOF_ALLOWUNDO 0x40
#define DE_INVALIDFILES 0x7C

typedef struct {
	void *hIcon;
	int32_t iIcon;
	uint32_t dwAttributes;
	uint16_t szDisplayName[260];
	uint16_t szTypeName[80];
} SHFILEINFOW;

typedef struct {
	void *hwnd;
	uint32_t wFunc;
	const uint16_t *pFrom;
	const uint16_t *pTo;
	uint16_t fFlags;
	int32_t fAnyOperationsAborted;
	void *hNameMappings;
	const uint16_t *lpszProgressTitle;
} SHFILEOPSTRUCTW;

/* A blank (transparent) square icon of iSize pixels. */
static void *shell32_blank_icon(int iSize)
{
	int (*create)(int, int, int, int, void *, void **) = hicon_gdip("GdipCreateBitmapFromScan0");
	int (*to_icon)(void *, void **) = hicon_gdip("GdipCreateHICONFromBitmap");
	int (*dispose)(void *) = hicon_gdip("GdipDisposeImage");
	int (*startup)(uintptr_t *, const void *, void *) = hicon_gdip("GdiplusStartup");
	struct { uint32_t version; void *callback; int32_t noThread, noCodecs; } input = { 1, NULL, 0, 0 };
	uintptr_t token;
	void *bmp = NULL, *icon = NULL;
	int status;

	if (!create || !to_icon || !dispose || !startup) return NULL;
	status = create(iSize, iSize, 0, 0x26200A /* PixelFormat32bppARGB */, NULL, &bmp);
	/* Mono starts libgdiplus on its first drawing call, which may come after this one. */
	if (status == 18 /* GdiplusNotInitialized */ && startup(&token, &input, NULL) == 0)
		status = create(iSize, iSize, 0, 0x26200A, NULL, &bmp);
	if (status != 0) return NULL;
	if (to_icon(bmp, &icon) != 0) icon = NULL;
	dispose(bmp);
	return icon;
}

uintptr_t SHGetFileInfoW(const uint16_t *pszPath, uint32_t dwFileAttributes, SHFILEINFOW *psfi, uint32_t cbFileInfo, uint32_t uFlags)
{
	struct stat st;
	char path[W32_PATH_MAX];
	int exists;

	if (!pszPath || !psfi) return 0;
	exists = w32_path(pszPath, path) == 0 && stat(path, &st) == 0;
	/* Without SHGFI_USEFILEATTRIBUTES the file itself must exist. */
	if (!(uFlags & SHGFI_USEFILEATTRIBUTES) && !exists) return 0;

	memset(psfi, 0, cbFileInfo < sizeof(*psfi) ? cbFileInfo : sizeof(*psfi));
	if (uFlags & SHGFI_ICON) {
		psfi->hIcon = shell32_blank_icon((uFlags & SHGFI_SMALLICON) ? 16 : 32);
		if (!psfi->hIcon) return 0;
	}
	return 1;
}

/* Creates the directory and its missing parents. */
static int shell32_mkdirs(const char *dir)
{
	char tmp[4096], *p;
	snprintf(tmp, sizeof(tmp), "%s", dir);
	for (p = tmp + 1; *p; p++)
		if (*p == '/') { *p = 0; mkdir(tmp, 0700); *p = '/'; }
	return (mkdir(tmp, 0700) == 0 || errno == EEXIST) ? 0 : -1;
}

/* Moves one file or folder into the trash: info/<name>.trashinfo first, then files/<name>. */
static int shell32_trash(const char *trash, const char *path)
{
	char full[4096], info[4096], dest[4096], name[1024], stamp[32], esc[3 * 4096];
	const char *base, *s;
	char *e = esc;
	time_t now = time(NULL);
	int fd = -1, n;

	if (path[0] == '/') snprintf(full, sizeof(full), "%s", path);
	else { if (!getcwd(full, sizeof(full))) return -1; strncat(full, "/", sizeof(full) - strlen(full) - 1); strncat(full, path, sizeof(full) - strlen(full) - 1); }
	n = strlen(full);
	while (n > 1 && full[n - 1] == '/') full[--n] = 0;
	base = strrchr(full, '/') + 1;

	for (n = 1; fd < 0 && n < 10000; n++) {
		if (n == 1) snprintf(name, sizeof(name), "%s", base); else snprintf(name, sizeof(name), "%s.%d", base, n);
		snprintf(info, sizeof(info), "%s/info/%s.trashinfo", trash, name);
		fd = open(info, O_WRONLY | O_CREAT | O_EXCL, 0600);
		if (fd < 0 && errno != EEXIST) return -1;
	}
	if (fd < 0) return -1;

	for (s = full; *s; s++) {
		unsigned char c = (unsigned char)*s;
		if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || strchr("/-_.~", c)) *e++ = c;
		else e += sprintf(e, "%%%02X", c);
	}
	*e = 0;
	strftime(stamp, sizeof(stamp), "%Y-%m-%dT%H:%M:%S", localtime(&now));
	dprintf(fd, "[Trash Info]\nPath=%s\nDeletionDate=%s\n", esc, stamp);
	close(fd);

	snprintf(dest, sizeof(dest), "%s/files/%s", trash, name);
	if (rename(full, dest) != 0) { n = errno; unlink(info); errno = n; return -1; }
	return 0;
}

int32_t SHFileOperationW(SHFILEOPSTRUCTW *lpFileOp)
{
	char trash[4096], dir[4096];
	const char *home = getenv("XDG_DATA_HOME");
	const uint16_t *w;
	size_t len;
	int32_t ret = 0;

	if (!lpFileOp || !lpFileOp->pFrom) return DE_INVALIDFILES;
	/* Only the recycle-bin delete is stood in for. */
	if (lpFileOp->wFunc != FO_DELETE || !(lpFileOp->fFlags & FOF_ALLOWUNDO)) return DE_INVALIDFILES;

	if (home && *home) snprintf(trash, sizeof(trash), "%s/Trash", home);
	else snprintf(trash, sizeof(trash), "%s/.local/share/Trash", getenv("HOME") ? getenv("HOME") : "");
	snprintf(dir, sizeof(dir), "%s/files", trash);
	if (shell32_mkdirs(dir) != 0) return w32_error_from_errno(errno);
	snprintf(dir, sizeof(dir), "%s/info", trash);
	if (shell32_mkdirs(dir) != 0) return w32_error_from_errno(errno);

	/* pFrom is a list of NUL-terminated paths ending with an empty one. */
	for (w = lpFileOp->pFrom; *w; w += len + 1) {
		char path[W32_PATH_MAX];
		for (len = 0; w[len]; len++);
		if ((w32_path(w, path) != 0 || shell32_trash(trash, path) != 0) && ret == 0) ret = w32_error_from_errno(errno);
	}
	lpFileOp->fAnyOperationsAborted = 0;
	return ret;
}

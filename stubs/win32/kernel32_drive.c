/* Stand-in for kernel32.dll GetDriveTypeW under Mono, loaded through the dllmap in
   GalroRo.Windows.API.dll.config: the drive type of a mount point, read from the mount table
   (/proc/self/mounts) and, for disks, the removable flag in /sys/class/block. */
#include "win32stub.h"

#include <mntent.h>
#include <stdio.h>

#define DRIVE_NO_ROOT_DIR 1
#define DRIVE_REMOVABLE 2
#define DRIVE_FIXED 3
#define DRIVE_REMOTE 4
#define DRIVE_CDROM 5
#define DRIVE_RAMDISK 6

/* True when the block device (or the disk holding the partition) is flagged removable. */
static int kernel32_removable(const char *dev)
{
	const char *base = strrchr(dev, '/');
	char path[512];
	FILE *f;
	int c = '0';

	if (strncmp(dev, "/dev/", 5) != 0) return 0;
	base++;
	snprintf(path, sizeof(path), "/sys/class/block/%s/removable", base);
	if (!(f = fopen(path, "r"))) {
		snprintf(path, sizeof(path), "/sys/class/block/%s/../removable", base);
		f = fopen(path, "r");
	}
	if (f) { c = fgetc(f); fclose(f); }
	return c == '1';
}

uint32_t GetDriveTypeW(const uint16_t *lpRootPathName)
{
	char root[W32_PATH_MAX] = "/";
	size_t n;
	uint32_t type = DRIVE_NO_ROOT_DIR;
	struct mntent *me;
	FILE *f;

	if (lpRootPathName && w32_path(lpRootPathName, root) != 0) return DRIVE_NO_ROOT_DIR;
	n = strlen(root);
	while (n > 1 && root[n - 1] == '/') root[--n] = 0;
	if ((f = setmntent("/proc/self/mounts", "r"))) {
		/* The last entry for a mount point is the one in effect. */
		while ((me = getmntent(f))) {
			const char *t = me->mnt_type;
			if (strcmp(me->mnt_dir, root) != 0) continue;
			if (!strcmp(t, "nfs") || !strcmp(t, "nfs4") || !strcmp(t, "cifs") || !strcmp(t, "smbfs") || !strcmp(t, "smb3") || !strncmp(t, "fuse.sshfs", 10)) type = DRIVE_REMOTE;
			else if (!strcmp(t, "iso9660") || !strcmp(t, "udf")) type = DRIVE_CDROM;
			else if (!strcmp(t, "tmpfs") || !strcmp(t, "ramfs")) type = DRIVE_RAMDISK;
			else if (kernel32_removable(me->mnt_fsname)) type = DRIVE_REMOVABLE;
			else type = DRIVE_FIXED;
		}
		endmntent(f);
	}
	return type;
}

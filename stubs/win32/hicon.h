/* Stand-in helper for stubs/win32 (shell32.c, user32.c): under Mono an HICON is a libgdiplus
   image handle, so icons are made and freed through libgdiplus, loaded with dlopen. */
#ifndef HICON_H
#define HICON_H
#include <dlfcn.h>
#include <stddef.h>

/* Returns the libgdiplus function named, or NULL when the library is not there. */
static void *hicon_gdip(const char *name)
{
	static void *lib;
	if (!lib) lib = dlopen("libgdiplus.so.0", RTLD_NOW);
	return lib ? dlsym(lib, name) : NULL;
}
#endif

/* Stand-in for mpr.dll (WNetOpenEnumW, WNetEnumResourceW, WNetCloseEnum) under Mono, loaded
   through the dllmap in GalroRo.Windows.API.dll.config. This machine has no Windows network
   provider, so every enumeration opens and comes back empty, as Windows does with no servers. */
#include <stdint.h>
#include <stddef.h>

#define NO_ERROR 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_NO_MORE_ITEMS 259

static int mpr_enum_handle;

uint32_t WNetOpenEnumW(uint32_t dwScope, uint32_t dwType, uint32_t dwUsage, void *lpNetResource, void **lphEnum)
{
	*lphEnum = &mpr_enum_handle;
	return NO_ERROR;
}

uint32_t WNetEnumResourceW(void *hEnum, uint32_t *lpcCount, void *lpBuffer, uint32_t *lpBufferSize)
{
	if (hEnum != &mpr_enum_handle) return ERROR_INVALID_HANDLE;
	*lpcCount = 0;
	return ERROR_NO_MORE_ITEMS;
}

uint32_t WNetCloseEnum(void *hEnum)
{
	return hEnum == &mpr_enum_handle ? NO_ERROR : ERROR_INVALID_HANDLE;
}

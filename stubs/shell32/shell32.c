/* Stand-in for Windows' shell32.dll: SHGetFolderPath, the one call that src/SharedUtilities/HexagonPath.cs makes.
   Built into libshell32.so, which Mono loads for DllImport("shell32.dll"). */
#include <errno.h>
#include <string.h>
#include <sys/stat.h>

#define CSIDL_COMMON_APPDATA 0x0023
#define CSIDL_FLAG_CREATE 0x8000
#define E_INVALIDARG ((int)0x80070057)

/* The folder that Mono gives for Environment.SpecialFolder.CommonApplicationData on Linux. */
static const char *common_appdata = "/usr/share";

int SHGetFolderPath(int hwndOwner, int nFolder, int hToken, short dwFlags, char *szPath)
{
  if ((nFolder & ~CSIDL_FLAG_CREATE) != CSIDL_COMMON_APPDATA)
    return E_INVALIDARG;
  if ((nFolder & CSIDL_FLAG_CREATE) && mkdir(common_appdata, 0755) != 0 && errno != EEXIST)
    return -errno;
  strcpy(szPath, common_appdata);
  return 0;
}

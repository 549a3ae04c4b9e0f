/* Stand-in for Windows' shell32.dll, built into libshell32.so beside Syratra.exe: only
   SHGetSpecialFolderPath, which fills in the system folder (this machine's /usr/lib). */
#include <string.h>

int SHGetSpecialFolderPath(void *hwndOwner, char *lpszPath, int nFolder, int fCreate)
{
    (void)hwndOwner; (void)nFolder; (void)fCreate;
    strcpy(lpszPath, "/usr/lib");
    return 1;
}

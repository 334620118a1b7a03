/* Stand-in for shell32.dll's SHGetFileInfo, which gsr2 calls for icon indexes and the system
 * image list. Built into libshell32.so and found by Mono through LD_LIBRARY_PATH. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define SHGFI_SYSICONINDEX 0x4000

/* Indexes in the system image list: drives use 8 (gsr2 sets that itself). */
#define FOLDER_ICON 3
#define FILE_ICON 0

typedef struct {
    void *hIcon;
    int32_t iIcon;
    uint32_t dwAttributes;
    char szDisplayName[260];
    char szTypeName[80];
} SHFILEINFO;

static int system_image_list;

void *SHGetFileInfo(const char *pszPath, uint32_t dwFileAttributes, SHFILEINFO *psfi,
                    uint32_t cbFileInfo, uint32_t uFlags)
{
    (void)dwFileAttributes;
    (void)cbFileInfo;
    if (!(uFlags & SHGFI_SYSICONINDEX))
        return NULL;
    /* "" stands for a folder; paths come with backslashes. */
    struct stat st;
    int folder = pszPath[0] == '\0';
    if (!folder) {
        char *path = strdup(pszPath);
        for (char *c = path; *c; c++)
            if (*c == '\\')
                *c = '/';
        folder = stat(path, &st) == 0 && S_ISDIR(st.st_mode);
        free(path);
    }
    psfi->iIcon = folder ? FOLDER_ICON : FILE_ICON;
    return &system_image_list;
}

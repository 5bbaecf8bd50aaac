/* Stands in for the user32.dll and shell32.dll functions that Form1 and FileHelper import
   (no window system here: the user32 calls report success; shell32's known-folder lookup
   answers LocalLow from the environment the way Windows derives it). */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

static const GUID localLow = { 0xA520A1A4, 0x1780, 0x4FF6,
    { 0xBD, 0x18, 0x16, 0x73, 0x43, 0xC5, 0xAF, 0x16 } };

int SetForegroundWindow(void *hWnd) { return 1; }
int ShowWindowAsync(void *hWnd, int nCmdShow) { return 1; }
int IsIconic(void *hWnd) { return 0; }
int ReleaseCapture(void) { return 1; }
int HideCaret(void *hWnd) { return 1; }
int SendMessage(void *hWnd, int msg, int wParam, int lParam) { return 0; }

/* LocalLow is %USERPROFILE%\AppData\LocalLow; the returned string is freed by the caller (free). */
int32_t SHGetKnownFolderPath(const GUID *rfid, uint32_t flags, void *token, char **path)
{
    const char *home = getenv("USERPROFILE");
    if (home == NULL || *home == '\0')
        home = getenv("HOME");
    *path = NULL;
    if (rfid == NULL || memcmp(rfid, &localLow, sizeof localLow) != 0 || home == NULL)
        return (int32_t)0x80004005;
    size_t n = strlen(home);
    while (n > 1 && home[n - 1] == '/')
        n--;
    char *p = malloc(n + sizeof "/AppData/LocalLow");
    if (p == NULL)
        return (int32_t)0x8007000E;
    memcpy(p, home, n);
    strcpy(p + n, "/AppData/LocalLow");
    *path = p;
    return 0;
}

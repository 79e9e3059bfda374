/*
 * Stand-in for the Windows user32.dll and gdi32.dll functions that Program.cs and the WinAPI
 * class (called from MainForm.AdvancedSettings.cs) import. Mono maps both DLL names to this library through the dllmap
 * lines in Ignition.exe.config. Under X11 there is no Windows window manager to ask: no window
 * is ever found, calls that act on a window do nothing, the window rectangle is the screen and
 * the screen reports 96 dpi without scaling.
 */
#include <stdint.h>
#include <stddef.h>

#define SCREEN_WIDTH 1024
#define SCREEN_HEIGHT 768

#define VERTRES 10
#define LOGPIXELSX 88
#define LOGPIXELSY 90
#define DESKTOPVERTRES 117

typedef struct
{
    int32_t left;
    int32_t top;
    int32_t right;
    int32_t bottom;
} RECT;

typedef struct
{
    int32_t x;
    int32_t y;
} POINT;

/* user32 */

void *FindWindow(const void *lpClassName, const void *lpWindowName) { return NULL; }
void *FindWindowA(const char *lpClassName, const char *lpWindowName) { return NULL; }
void *FindWindowW(const uint16_t *lpClassName, const uint16_t *lpWindowName) { return NULL; }

intptr_t SendMessage(void *hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam) { return 0; }
intptr_t SendMessageA(void *hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam) { return 0; }
intptr_t SendMessageW(void *hWnd, uint32_t msg, intptr_t wParam, intptr_t lParam) { return 0; }

/* Program.ShowWindow passes the handle as an int, WinAPI.ShowWindow as an IntPtr: either way
   the value is not used. */
int32_t ShowWindow(intptr_t hWnd, int32_t nCmdShow) { return 0; }

int32_t SetForegroundWindow(void *hWnd) { return 0; }
int32_t BringWindowToTop(void *hWnd) { return 0; }

int32_t GetWindowRect(void *hWnd, RECT *rect)
{
    if (rect == NULL)
    {
        return 0;
    }
    rect->left = 0;
    rect->top = 0;
    rect->right = SCREEN_WIDTH;
    rect->bottom = SCREEN_HEIGHT;
    return 1;
}

void *WindowFromPoint(POINT point) { return NULL; }
void *GetParent(void *hWnd) { return NULL; }

/* gdi32 */

int32_t GetDeviceCaps(void *hdc, int32_t index)
{
    switch (index)
    {
    case VERTRES:
    case DESKTOPVERTRES:
        return SCREEN_HEIGHT;
    case LOGPIXELSX:
    case LOGPIXELSY:
        return 96;
    default:
        return 0;
    }
}

/*
 * Stand-in for the Windows host functions the terminal calls under Mono on Linux/X11: the
 * user32.dll, kernel32.dll and winmm.dll entry points of Utils.isKeyDown, LocMsgBox, KbHookHandler
 * and NAudio 1.10.0's WaveOutEvent (MusicPlayer). Mono maps those dlls here with <dllmap>.
 * - GetAsyncKeyState: the key state of the X server on $DISPLAY (XQueryKeymap).
 * - SetWindowsHookEx/CallNextHookEx/UnhookWindowsHookEx: a WH_KEYBOARD_LL hook is a thread that
 *   follows the X key state and calls the hook procedure as keys go down and up; other hooks
 *   (WH_CBT) are accepted and never called, so SetDlgItemText has no dialog to change. Once the
 *   procedure has run, Mono waits for that thread at exit: unhook before the program ends, as
 *   Program.Main does.
 * - GetCurrentThreadId: the calling thread's id.
 * - waveOut*: a plain audio device. It appends each buffer written to waveout.pcm beside this
 *   library (beside the program), and marks it WHDR_DONE once its playing time has passed. The
 *   event NAudio passes is a Mono wait handle this library cannot set; NAudio's playback loop
 *   also wakes after its latency (300 ms) and refills the buffers it finds done. A handle is a
 *   number that is never given twice; a closed one is refused, as winmm refuses it, since NAudio's
 *   old playback thread may still write after Init or Dispose closed the device. Close drops the
 *   buffers still queued without touching them: NAudio ignores its result and has unpinned them.
 */
#define _GNU_SOURCE
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

/* ---- keys ---- */

/* Windows virtual-key code -> X keysym; the generic Shift/Control/Alt codes are their left and right keys. */
static const struct { unsigned short vk; KeySym sym; } keyTable[] = {
    {0x08, XK_BackSpace}, {0x09, XK_Tab}, {0x0D, XK_Return}, {0x0D, XK_KP_Enter}, {0x13, XK_Pause},
    {0x14, XK_Caps_Lock}, {0x1B, XK_Escape}, {0x20, XK_space}, {0x21, XK_Prior}, {0x22, XK_Next},
    {0x23, XK_End}, {0x24, XK_Home}, {0x25, XK_Left}, {0x26, XK_Up}, {0x27, XK_Right}, {0x28, XK_Down},
    {0x2C, XK_Print}, {0x2D, XK_Insert}, {0x2E, XK_Delete}, {0x5B, XK_Super_L}, {0x5C, XK_Super_R},
    {0x5D, XK_Menu}, {0x6A, XK_KP_Multiply}, {0x6B, XK_KP_Add}, {0x6D, XK_KP_Subtract},
    {0x6E, XK_KP_Decimal}, {0x6F, XK_KP_Divide}, {0x90, XK_Num_Lock}, {0x91, XK_Scroll_Lock},
    {0xA0, XK_Shift_L}, {0xA1, XK_Shift_R}, {0xA2, XK_Control_L}, {0xA3, XK_Control_R},
    {0xA4, XK_Alt_L}, {0xA5, XK_Alt_R}, {0xBA, XK_semicolon}, {0xBB, XK_equal}, {0xBC, XK_comma},
    {0xBD, XK_minus}, {0xBE, XK_period}, {0xBF, XK_slash}, {0xC0, XK_grave}, {0xDB, XK_bracketleft},
    {0xDC, XK_backslash}, {0xDD, XK_bracketright}, {0xDE, XK_apostrophe},
};

static KeySym vkSym(int vk, int i)   /* the i-th X keysym of a virtual-key code; NoSymbol after the last */
{
    if (vk >= 0x30 && vk <= 0x39) return i ? NoSymbol : XK_0 + (vk - 0x30);
    if (vk >= 0x41 && vk <= 0x5A) return i ? NoSymbol : XK_a + (vk - 0x41);
    if (vk >= 0x60 && vk <= 0x69) return i ? NoSymbol : XK_KP_0 + (vk - 0x60);
    if (vk >= 0x70 && vk <= 0x87) return i ? NoSymbol : XK_F1 + (vk - 0x70);
    for (size_t k = 0; k < sizeof keyTable / sizeof keyTable[0]; k++)
        if (keyTable[k].vk == vk && i-- == 0) return keyTable[k].sym;
    return NoSymbol;
}

static int keyDown(Display *d, const char map[32], int vk)
{
    if (vk == 0x10 || vk == 0x11 || vk == 0x12)   /* VK_SHIFT, VK_CONTROL, VK_MENU */
        return keyDown(d, map, 0xA0 + 2 * (vk - 0x10)) || keyDown(d, map, 0xA1 + 2 * (vk - 0x10));
    KeySym s;
    for (int i = 0; (s = vkSym(vk, i)) != NoSymbol; i++)
    {
        KeyCode kc = XKeysymToKeycode(d, s);
        if (kc && (map[kc >> 3] & (1 << (kc & 7)))) return 1;
    }
    return 0;
}

static pthread_mutex_t keyLock = PTHREAD_MUTEX_INITIALIZER;
static Display *keyDisplay;

short GetAsyncKeyState(int vKey)
{
    char map[32];
    int down = 0;
    pthread_mutex_lock(&keyLock);
    if (!keyDisplay) keyDisplay = XOpenDisplay(NULL);
    if (keyDisplay)
    {
        XQueryKeymap(keyDisplay, map);
        down = keyDown(keyDisplay, map, vKey & 0xFF);
    }
    pthread_mutex_unlock(&keyLock);
    return down ? (short)0x8000 : 0;
}

/* ---- hooks ---- */

typedef intptr_t (*HookProc)(int nCode, uintptr_t wParam, intptr_t lParam);
typedef struct { uint32_t vkCode, scanCode, flags, time; uintptr_t dwExtraInfo; } KBDLLHOOKSTRUCT;

#define WH_KEYBOARD_LL 13
#define MAX_HOOKS 16
static struct Hook {
    int id, type;
    HookProc proc;
    volatile int running;
    pthread_t thread;
    Display *display;            /* WH_KEYBOARD_LL: the hook's own connection, its key map and key state */
    unsigned char vkOf[256];
    char keys[32];
} hooks[MAX_HOOKS];
static pthread_mutex_t hookLock = PTHREAD_MUTEX_INITIALIZER;
static int lastHookId;

static void *keyboardHookThread(void *arg)
{
    struct Hook *h = arg;
    Display *d = h->display;
    unsigned char *vkOf = h->vkOf;
    char *prev = h->keys, cur[32];
    while (h->running)
    {
        usleep(10000);
        XQueryKeymap(d, cur);
        /* keys changed since the last look go in chord order: modifiers down, keys down, keys up, modifiers up */
        for (int pass = 0; pass < 4; pass++)
        for (int kc = 8; kc < 256 && h->running; kc++)
        {
            int was = prev[kc >> 3] & (1 << (kc & 7)), is = cur[kc >> 3] & (1 << (kc & 7));
            int modifier = (vkOf[kc] >= 0xA0 && vkOf[kc] <= 0xA5) || vkOf[kc] == 0x5B || vkOf[kc] == 0x5C;
            if (was == is || !vkOf[kc] || pass != (is ? !modifier : 2 + modifier)) continue;
            prev[kc >> 3] ^= 1 << (kc & 7);   /* prev now holds the state as of this event */
            int alt = keyDown(d, prev, 0x12) || vkOf[kc] == 0xA4 || vkOf[kc] == 0xA5;
            struct timespec t;
            clock_gettime(CLOCK_MONOTONIC, &t);
            KBDLLHOOKSTRUCT info = { vkOf[kc], kc - 8, (is ? 0 : 0x80) | (alt ? 0x20 : 0),
                                     (uint32_t)(t.tv_sec * 1000 + t.tv_nsec / 1000000), 0 };
            /* WM_KEYDOWN/WM_KEYUP, or WM_SYSKEYDOWN/WM_SYSKEYUP while Alt is down without Control */
            int sys = alt && !keyDown(d, prev, 0x11);
            h->proc(0, (is ? 0x100 : 0x101) + (sys ? 4 : 0), (intptr_t)&info);
        }
        memcpy(prev, cur, sizeof cur);
    }
    XCloseDisplay(d);
    return NULL;
}

intptr_t SetWindowsHookEx(int idHook, HookProc lpfn, void *hMod, uint32_t dwThreadId)
{
    intptr_t result = 0;
    pthread_mutex_lock(&hookLock);
    for (int i = 0; i < MAX_HOOKS; i++)
        if (!hooks[i].id)
        {
            struct Hook *h = &hooks[i];
            h->type = idHook;
            h->proc = lpfn;
            h->running = 1;
            if (idHook == WH_KEYBOARD_LL)
            {
                /* keys already down when the hook is set are not reported going down */
                if (!(h->display = XOpenDisplay(NULL))) break;
                memset(h->vkOf, 0, sizeof h->vkOf);
                for (int vk = 1; vk < 256; vk++)
                {
                    KeySym s;
                    if (vk == 0x10 || vk == 0x11 || vk == 0x12) continue;   /* reported as their left/right keys */
                    for (int k = 0; (s = vkSym(vk, k)) != NoSymbol; k++)
                    {
                        KeyCode kc = XKeysymToKeycode(h->display, s);
                        if (kc && !h->vkOf[kc]) h->vkOf[kc] = vk;
                    }
                }
                XQueryKeymap(h->display, h->keys);
                if (pthread_create(&h->thread, NULL, keyboardHookThread, h) != 0)
                {
                    XCloseDisplay(h->display);
                    break;
                }
            }
            result = h->id = ++lastHookId;
            break;
        }
    pthread_mutex_unlock(&hookLock);
    return result;
}

intptr_t CallNextHookEx(intptr_t hhk, int nCode, uintptr_t wParam, intptr_t lParam)
{
    return 0;   /* no other hook is chained after the process's own */
}

int UnhookWindowsHookEx(intptr_t hhk)
{
    struct Hook *found = NULL;
    pthread_mutex_lock(&hookLock);
    for (int i = 0; i < MAX_HOOKS; i++)
        if (hooks[i].id && hooks[i].id == (int32_t)hhk) found = &hooks[i];
    if (found) found->running = 0;
    pthread_mutex_unlock(&hookLock);
    if (!found) return 0;
    if (found->type == WH_KEYBOARD_LL)   /* its procedure may be running: wait for it, unless this is it */
    {
        if (pthread_equal(found->thread, pthread_self())) pthread_detach(found->thread);
        else pthread_join(found->thread, NULL);
    }
    pthread_mutex_lock(&hookLock);
    found->id = 0;
    pthread_mutex_unlock(&hookLock);
    return 1;
}

int SetDlgItemText(void *hDlg, int nIDDlgItem, const char *lpString)
{
    return 0;   /* there are no Win32 dialogs here */
}

uint32_t GetCurrentThreadId(void)
{
    return (uint32_t)syscall(SYS_gettid);
}

/* ---- waveOut ---- */

#pragma pack(push, 2)
typedef struct { uint16_t wFormatTag, nChannels; uint32_t nSamplesPerSec, nAvgBytesPerSec; uint16_t nBlockAlign, wBitsPerSample, cbSize; } WAVEFORMATEX;
#pragma pack(pop)
typedef struct WaveHdr { char *lpData; uint32_t dwBufferLength, dwBytesRecorded; uintptr_t dwUser; uint32_t dwFlags, dwLoops; struct WaveHdr *lpNext; uintptr_t reserved; } WAVEHDR;

#define WHDR_DONE 1
#define WHDR_PREPARED 2
#define WHDR_INQUEUE 0x10
#define WAVE_FORMAT_QUERY 1
enum { MMSYSERR_NOERROR = 0, MMSYSERR_INVALHANDLE = 5, MMSYSERR_NOMEM = 7, MMSYSERR_INVALPARAM = 11,
       WAVERR_BADFORMAT = 32, WAVERR_STILLPLAYING = 33, WAVERR_UNPREPARED = 34 };

typedef struct WaveOut {
    struct WaveOut *next;
    uintptr_t id;
    pthread_mutex_t lock;
    pthread_cond_t wake;
    pthread_t thread;
    WAVEHDR *head, *tail;
    struct timespec headEnd;   /* when the buffer at the head has played */
    uint32_t bytesPerSec;
    int closing, fd;
} WaveOut;

static pthread_mutex_t devicesLock = PTHREAD_MUTEX_INITIALIZER;
static WaveOut *devices;   /* the open ones */
static uintptr_t lastId;

/* The open device of a handle, with devicesLock held, so that it stays open until the caller unlocks; NULL unlocked. */
static WaveOut *device(uintptr_t hwo)
{
    pthread_mutex_lock(&devicesLock);
    for (WaveOut *w = devices; w; w = w->next)
        if (w->id == hwo) return w;
    pthread_mutex_unlock(&devicesLock);
    return NULL;
}

static struct timespec after(struct timespec t, const WaveOut *w, const WAVEHDR *h)
{
    uint64_t ns = (uint64_t)h->dwBufferLength * 1000000000ull / w->bytesPerSec + t.tv_nsec;
    t.tv_sec += ns / 1000000000ull;
    t.tv_nsec = ns % 1000000000ull;
    return t;
}

static void markDone(WAVEHDR *h)
{
    h->dwFlags = (h->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
}

static void *waveOutThread(void *arg)
{
    WaveOut *w = arg;
    pthread_mutex_lock(&w->lock);
    while (!w->closing)
    {
        struct timespec now;
        clock_gettime(CLOCK_MONOTONIC, &now);
        if (!w->head)
            pthread_cond_wait(&w->wake, &w->lock);
        else if (now.tv_sec < w->headEnd.tv_sec || (now.tv_sec == w->headEnd.tv_sec && now.tv_nsec < w->headEnd.tv_nsec))
            pthread_cond_timedwait(&w->wake, &w->lock, &w->headEnd);
        else
        {
            WAVEHDR *h = w->head;
            w->head = h->lpNext;
            if (!w->head) w->tail = NULL;
            else w->headEnd = after(w->headEnd, w, w->head);
            markDone(h);
        }
    }
    pthread_mutex_unlock(&w->lock);
    return NULL;
}

static void outputPath(char *path, size_t size)
{
    Dl_info info;
    const char *slash;
    if (dladdr((void *)outputPath, &info) && info.dli_fname && (slash = strrchr(info.dli_fname, '/')))
        snprintf(path, size, "%.*s/waveout.pcm", (int)(slash - info.dli_fname), info.dli_fname);
    else
        snprintf(path, size, "waveout.pcm");
}

uint32_t waveOutOpen(uintptr_t *phwo, uintptr_t uDeviceID, const WAVEFORMATEX *fmt, uintptr_t dwCallback,
                     uintptr_t dwInstance, uint32_t fdwOpen)
{
    if (!fmt) return MMSYSERR_INVALPARAM;
    if (!fmt->nAvgBytesPerSec || !fmt->nBlockAlign) return WAVERR_BADFORMAT;
    if (fdwOpen & WAVE_FORMAT_QUERY) return MMSYSERR_NOERROR;
    if (!phwo) return MMSYSERR_INVALPARAM;
    WaveOut *w = calloc(1, sizeof *w);
    if (!w) return MMSYSERR_NOMEM;
    char path[4096];
    outputPath(path, sizeof path);
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_cond_init(&w->wake, &attr);
    pthread_condattr_destroy(&attr);
    pthread_mutex_init(&w->lock, NULL);
    w->bytesPerSec = fmt->nAvgBytesPerSec;
    w->fd = open(path, O_WRONLY | O_CREAT | O_APPEND, 0644);
    if (pthread_create(&w->thread, NULL, waveOutThread, w) != 0)
    {
        if (w->fd >= 0) close(w->fd);
        free(w);
        return MMSYSERR_NOMEM;
    }
    pthread_mutex_lock(&devicesLock);
    *phwo = w->id = ++lastId;
    w->next = devices;
    devices = w;
    pthread_mutex_unlock(&devicesLock);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutPrepareHeader(uintptr_t hwo, WAVEHDR *h, uint32_t size)
{
    if (!device(hwo)) return MMSYSERR_INVALHANDLE;
    pthread_mutex_unlock(&devicesLock);
    if (!h || size < sizeof *h) return MMSYSERR_INVALPARAM;
    h->dwFlags |= WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutUnprepareHeader(uintptr_t hwo, WAVEHDR *h, uint32_t size)
{
    if (!device(hwo)) return MMSYSERR_INVALHANDLE;
    pthread_mutex_unlock(&devicesLock);
    if (!h || size < sizeof *h) return MMSYSERR_INVALPARAM;
    if (h->dwFlags & WHDR_INQUEUE) return WAVERR_STILLPLAYING;
    h->dwFlags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutWrite(uintptr_t hwo, WAVEHDR *h, uint32_t size)
{
    if (!h || size < sizeof *h) return MMSYSERR_INVALPARAM;
    if (!(h->dwFlags & WHDR_PREPARED)) return WAVERR_UNPREPARED;
    if (h->dwFlags & WHDR_INQUEUE) return WAVERR_STILLPLAYING;
    WaveOut *w = device(hwo);
    if (!w) return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&w->lock);
    if (w->fd >= 0 && h->dwBufferLength && write(w->fd, h->lpData, h->dwBufferLength) < 0) { /* a lost copy doesn't stop playing */ }
    h->dwFlags = (h->dwFlags & ~WHDR_DONE) | WHDR_INQUEUE;
    h->lpNext = NULL;
    if (w->tail) w->tail->lpNext = h;
    else
    {
        w->head = h;
        clock_gettime(CLOCK_MONOTONIC, &w->headEnd);
        w->headEnd = after(w->headEnd, w, h);
    }
    w->tail = h;
    pthread_cond_signal(&w->wake);
    pthread_mutex_unlock(&w->lock);
    pthread_mutex_unlock(&devicesLock);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutReset(uintptr_t hwo)
{
    WaveOut *w = device(hwo);
    if (!w) return MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&w->lock);
    for (WAVEHDR *h = w->head; h; h = h->lpNext) markDone(h);
    w->head = w->tail = NULL;
    pthread_cond_signal(&w->wake);
    pthread_mutex_unlock(&w->lock);
    pthread_mutex_unlock(&devicesLock);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutClose(uintptr_t hwo)
{
    WaveOut *w = device(hwo);
    if (!w) return MMSYSERR_INVALHANDLE;
    WaveOut **p = &devices;
    while (*p != w) p = &(*p)->next;
    *p = w->next;
    pthread_mutex_lock(&w->lock);
    w->closing = 1;
    pthread_cond_signal(&w->wake);
    pthread_mutex_unlock(&w->lock);
    pthread_mutex_unlock(&devicesLock);
    pthread_join(w->thread, NULL);
    if (w->fd >= 0) close(w->fd);
    pthread_cond_destroy(&w->wake);
    pthread_mutex_destroy(&w->lock);
    free(w);
    return MMSYSERR_NOERROR;
}

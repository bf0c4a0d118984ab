/*
 * hid1258.c - a STAND-IN for a 1258 on USB and for the parts of Windows' HID
 * stack that the 1258 Manager's HID layer calls (kernel32, hid, setupapi,
 * user32). It is NOT the real thing: there is no USB and no device here. It
 * only answers those Win32 calls as Windows would with a 1258 plugged in, so
 * that the project's own P/Invoke code runs unchanged on Mono off Windows.
 * Only the calls and the cases that the HID layer uses are answered.
 *
 * Build: gcc -shared -fPIC -O2 -o libkernel32.so hid1258.c -lpthread, and copy
 * the .so to libhid.so, libsetupapi.so and libuser32.so beside the exe. The
 * copies share no state, so all device state (handles, events, the 1258's
 * input report queue, the incoming stream) is kept by kernel32's functions
 * (the HID layer imports "kernel32", which Mono's stock dllmap for
 * "kernel32.dll" leaves alone, so they come from libkernel32.so);
 * hid.dll's functions tell the device from the handle value
 * (handle = tag * 0x1000 + slot * 4; tag 1 = other device, 2 = 1258, 3 = event).
 *
 * Devices: another HID device (listed first) and the 1258 (VID 0x1E3B,
 * PID 0x04EA), 65-byte input and output reports (report ID 0 + 64 bytes).
 * ReadFile (overlapped) completes at once with the next queued input report and
 * signals the event, or stays pending (error 997) until CancelIo completes it
 * and signals the event; till then WaitForSingleObject sleeps its timeout and
 * gives WAIT_TIMEOUT.
 * Protocol: a command is the output report 00 55 AA cmd ~cmd.
 *   02: 00 06 + firmware version (ASCII);  05: 00 06 + hardware version (ASCII)
 *   03: 00 06 lenLo lenHi v0 v1 v2 v3, then the setup block, 64 bytes a report
 *   04 (setup), 01 (firmware): a stream 55 AA cmd ~cmd len(UInt32 LE) + data,
 *       64 bytes a report; answered 00 06 (ACK) or 00 0F (NACK) at its end.
 *       A setup is refused if its CRC16 (CCITT-FALSE) over all but its last two
 *       bytes differs from those (UInt16 LE); an empty firmware is refused.
 *   Other commands or a wrong ~cmd get no answer.
 * No WM_DEVICECHANGE messages are ever sent.
 *
 * Settings (environment, read each time they are used):
 *   HID1258_UNPLUGGED  "1": the 1258 is not present (not listed, not opened)
 *   HID1258_SW         firmware version "NNN.NNN.NNN.NNN", each <= 255
 *                      (default "000.000.005.001"; used when invalid)
 *   HID1258_HW         hardware version (default "3")
 *   HID1258_SETUP      setup block file, read for 03, rewritten by an accepted
 *                      04 (default "1258-setup.bin"; missing: length 0)
 *   HID1258_FIRMWARE   where an accepted firmware image is written
 *                      (default "1258-firmware.bin")
 */
#define _POSIX_C_SOURCE 200809L
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))
#define REPORT 65                 /* report ID + 64 bytes */
#define QMAX 1100                 /* input reports queued for the host (a 03 answer is at most 1025) */
#define NSLOT 1024                /* (handle & 0xFFF) / 4 */
#define DEV1258 1
#define TAG_EVENT 3

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { int32_t Internal, InternalHigh, Offset, OffsetHigh, hEvent; } OVERLAPPED;
typedef struct { int32_t Size; int16_t VendorID, ProductID, VersionNumber; } HIDD_ATTRIBUTES;
typedef struct { int16_t Usage, UsagePage, InputReportByteLength, OutputReportByteLength,
                 FeatureReportByteLength, Reserved[17], NumberLinkCollectionNodes,
                 NumberInputButtonCaps, NumberInputValueCaps, NumberInputDataIndices,
                 NumberOutputButtonCaps, NumberOutputValueCaps, NumberOutputDataIndices,
                 NumberFeatureButtonCaps, NumberFeatureValueCaps, NumberFeatureDataIndices; } HIDP_CAPS;
typedef struct { int32_t cbSize; GUID InterfaceClassGuid; int32_t Flags; void *Reserved; } SP_DEVICE_INTERFACE_DATA;

static const GUID hid_guid = { 0x4D1E55B2, 0xF16F, 0x11CF, { 0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 } };

static const struct dev { const char *path; int16_t vid, pid, page, usage, in, out; } devs[2] = {
    { "\\\\?\\hid#vid_046d&pid_c077#7&2a6c5f3&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}",
      0x046D, (int16_t)0xC077, 0x0001, 0x0002, 5, 0 },
    { "\\\\?\\hid#vid_1e3b&pid_04ea#7&1258&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}",
      0x1E3B, 0x04EA, (int16_t)0xFF00, 0x0001, REPORT, REPORT },
};

static const char *env(const char *name, const char *def)
{
    const char *v = getenv(name);
    return v && *v ? v : def;
}

static int present(int dev) { return dev != DEV1258 || strcmp(env("HID1258_UNPLUGGED", "0"), "1") != 0; }

/* ---- kernel32: handles, events, and the 1258 itself ---- */

static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static struct slot { int tag, signaled, pending; } slots[NSLOT];   /* pending: the event of a read left pending */
static uint8_t queue[QMAX][REPORT];
static int qhead, qcount;
static struct { int active, cmd; uint32_t len, got; uint8_t *buf; } stream;

static struct slot *lookup(int32_t h)   /* an open handle's slot, with mtx held */
{
    struct slot *s = &slots[(h & 0xFFF) >> 2];
    return s->tag && s->tag == h >> 12 ? s : NULL;
}

static int32_t new_handle(int tag)   /* 0 when all slots are taken */
{
    int32_t h = 0;
    pthread_mutex_lock(&mtx);
    for (int i = 1; i < NSLOT && !h; i++)
        if (!slots[i].tag) {
            slots[i] = (struct slot){ tag, 0 };
            h = tag * 0x1000 + i * 4;
        }
    pthread_mutex_unlock(&mtx);
    return h;
}

static void reply(const uint8_t *data, size_t n)   /* queue an input report, zero-padded */
{
    if (qcount == QMAX)
        return;
    uint8_t *r = queue[(qhead + qcount++) % QMAX];
    memset(r, 0, REPORT);
    memcpy(r, data, n);
}

static void reply2(uint8_t code, const char *text)
{
    uint8_t r[REPORT] = { 0, code };
    size_t n = text ? strlen(text) : 0;
    memcpy(r + 2, text, n > REPORT - 2 ? REPORT - 2 : n);
    reply(r, REPORT);
}

static const char *sw_version(uint8_t v[4])   /* the setting and its four numbers */
{
    const char *s = env("HID1258_SW", "");
    unsigned a[4];
    char end;
    if (sscanf(s, "%3u.%3u.%3u.%3u%c", &a[0], &a[1], &a[2], &a[3], &end) != 4 ||
        a[0] > 255 || a[1] > 255 || a[2] > 255 || a[3] > 255) {
        s = "000.000.005.001";
        a[0] = a[1] = 0, a[2] = 5, a[3] = 1;
    }
    for (int i = 0; i < 4; i++)
        v[i] = (uint8_t)a[i];
    return s;
}

static uint16_t crc16(const uint8_t *p, size_t n)
{
    uint16_t crc = 0xFFFF;
    while (n--) {
        crc ^= (uint16_t)(*p++ << 8);
        for (int b = 0; b < 8; b++)
            crc = crc & 0x8000 ? (uint16_t)((crc << 1) ^ 0x1021) : (uint16_t)(crc << 1);
    }
    return crc;
}

static int write_file(const char *path, const uint8_t *data, size_t n)
{
    FILE *f = fopen(path, "wb");
    if (!f)
        return 0;
    int ok = fwrite(data, 1, n, f) == n;
    return fclose(f) == 0 && ok;
}

static void send_setup(void)   /* command 03 */
{
    static uint8_t block[65535];   /* used with mtx held */
    uint8_t r[REPORT] = { 0, 6 };
    size_t n = 0;
    FILE *f = fopen(env("HID1258_SETUP", "1258-setup.bin"), "rb");
    if (f) {
        n = fread(block, 1, sizeof block, f);
        fclose(f);
    }
    r[2] = (uint8_t)n;
    r[3] = (uint8_t)(n >> 8);
    sw_version(r + 4);
    reply(r, 8);
    for (size_t i = 0; i < n; i += 64) {
        memset(r + 1, 0, 64);
        memcpy(r + 1, block + i, n - i < 64 ? n - i : 64);
        reply(r, REPORT);
    }
}

static void end_stream(void)   /* all of a 04 or 01 stream has come */
{
    const uint8_t *b = stream.buf;
    uint32_t n = stream.len;
    int ok;
    if (stream.cmd == 4)
        ok = n >= 2 && crc16(b, n - 2) == (b[n - 2] | b[n - 1] << 8) &&
             write_file(env("HID1258_SETUP", "1258-setup.bin"), b, n);
    else
        ok = n > 0 && write_file(env("HID1258_FIRMWARE", "1258-firmware.bin"), b, n);
    free(stream.buf);
    memset(&stream, 0, sizeof stream);
    reply2(ok ? 0x06 : 0x0F, NULL);
}

static void take(const uint8_t *p, uint32_t n)   /* stream data from an output report */
{
    if (n > stream.len - stream.got)
        n = stream.len - stream.got;
    memcpy(stream.buf + stream.got, p, n);
    stream.got += n;
    if (stream.got == stream.len)
        end_stream();
}

static void output_report(const uint8_t *p)   /* the 64 bytes after the report ID */
{
    uint8_t v[4];
    if (stream.active) {
        take(p, 64);
        return;
    }
    if (p[0] != 0x55 || p[1] != 0xAA || p[2] + p[3] != 0xFF)
        return;
    switch (p[2]) {
    case 2: reply2(0x06, sw_version(v)); break;
    case 5: reply2(0x06, env("HID1258_HW", "3")); break;
    case 3: send_setup(); break;
    case 1: case 4:
        stream.active = 1;
        stream.cmd = p[2];
        stream.len = (uint32_t)p[4] | (uint32_t)p[5] << 8 | (uint32_t)p[6] << 16 | (uint32_t)p[7] << 24;
        stream.got = 0;
        stream.buf = malloc(stream.len);
        take(p + 8, 56);
        break;
    }
}

static int same_path(const uint16_t *w, const char *s)
{
    while (*s && *w == (uint8_t)*s)
        w++, s++;
    return *w == (uint8_t)*s;
}

EXPORT int32_t CreateFileW(const uint16_t *name, uint32_t access, int32_t share, void *sa,
                           int32_t creation, int32_t flags, int32_t templ)
{
    (void)access; (void)share; (void)sa; (void)creation; (void)flags; (void)templ;
    for (int i = 0; name && i < 2; i++)
        if (same_path(name, devs[i].path) && present(i))
            return new_handle(i + 1);
    errno = 2;   /* ERROR_FILE_NOT_FOUND */
    return -1;   /* INVALID_HANDLE_VALUE */
}

EXPORT int32_t CreateEventW(void *sa, int32_t manual, int32_t initial, const uint16_t *name)
{
    (void)sa; (void)manual; (void)initial; (void)name;   /* auto-reset, not signaled */
    return new_handle(TAG_EVENT);
}

EXPORT int32_t CloseHandle(int32_t h)
{
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h);
    if (s)
        s->tag = 0;
    pthread_mutex_unlock(&mtx);
    return s != NULL;
}

EXPORT int32_t CancelIo(int32_t h)   /* the pending read completes, cancelled, and signals its event */
{
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h);
    if (s && s->pending) {
        slots[(s->pending & 0xFFF) >> 2].signaled = 1;
        s->pending = 0;
    }
    pthread_mutex_unlock(&mtx);
    return s != NULL;
}

/* Overlapped: completes at once with the next queued report, else stays pending
 * (error 997) until CancelIo. */
EXPORT int32_t ReadFile(int32_t h, void *buf, int32_t n, int32_t *nread, OVERLAPPED *ov)
{
    int ok;
    (void)n;
    pthread_mutex_lock(&mtx);
    ok = qcount > 0;
    if (ok) {
        memcpy(buf, queue[qhead], REPORT);
        qhead = (qhead + 1) % QMAX;
        qcount--;
        *nread = REPORT;
        slots[(ov->hEvent & 0xFFF) >> 2].signaled = 1;
    } else if (lookup(h))
        lookup(h)->pending = ov->hEvent;
    pthread_mutex_unlock(&mtx);
    if (!ok)
        errno = 997;   /* ERROR_IO_PENDING */
    return ok;
}

EXPORT int32_t WriteFile(int32_t h, const uint8_t *buf, int32_t n, int32_t *written, int32_t ov)
{
    (void)ov;
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h);
    if (s && s->tag == DEV1258 + 1)
        output_report(buf + 1);
    pthread_mutex_unlock(&mtx);
    *written = s ? n : 0;
    return s != NULL;
}

EXPORT int32_t WaitForSingleObject(int32_t h, int32_t ms)
{
    pthread_mutex_lock(&mtx);
    struct slot *s = &slots[(h & 0xFFF) >> 2];
    int signaled = s->signaled;
    s->signaled = 0;
    pthread_mutex_unlock(&mtx);
    if (signaled)
        return 0;   /* WAIT_OBJECT_0 */
    struct timespec t = { ms / 1000, (long)(ms % 1000) * 1000000 };
    while (nanosleep(&t, &t) == -1 && errno == EINTR)   /* Mono's signals cut it short: sleep the rest */
        ;
    return 0x102;   /* WAIT_TIMEOUT */
}

/* ---- hid.dll: no state; the device comes from the handle's value ---- */

static int hid_dev(int32_t h) { return (h >> 12) - 1; }

EXPORT void HidD_GetHidGuid(GUID *g)
{
    *g = hid_guid;
}

EXPORT int32_t HidD_GetAttributes(int32_t h, HIDD_ATTRIBUTES *a)
{
    const struct dev *d = &devs[hid_dev(h)];
    a->VendorID = d->vid;
    a->ProductID = d->pid;
    return 1;
}

/* The preparsed data is just the device's number + 1 as a pointer value. */
EXPORT int32_t HidD_GetPreparsedData(int32_t h, void **pp)
{
    *pp = (void *)(intptr_t)(hid_dev(h) + 1);
    return 1;
}

EXPORT int32_t HidD_FreePreparsedData(void *pp)
{
    (void)pp;
    return 1;
}

EXPORT int32_t HidP_GetCaps(void *pp, HIDP_CAPS *c)
{
    const struct dev *d = &devs[(intptr_t)pp - 1];
    memset(c, 0, sizeof *c);
    c->UsagePage = d->page;
    c->Usage = d->usage;
    c->InputReportByteLength = d->in;
    c->OutputReportByteLength = d->out;
    return 0x00110000;   /* HIDP_STATUS_SUCCESS */
}

EXPORT int32_t HidD_FlushQueue(int32_t h)
{
    (void)h;
    return 1;
}

EXPORT int32_t HidD_GetNumInputBuffers(int32_t h, int32_t *n)
{
    (void)h;
    *n = 32;
    return 1;
}

/* ---- setupapi.dll: a device info set's value is the number of interfaces listed ---- */

EXPORT void *SetupDiGetClassDevsW(const GUID *g, const uint16_t *enumerator, int32_t parent, int32_t flags)
{
    (void)g; (void)enumerator; (void)parent; (void)flags;
    return (void *)(intptr_t)(present(DEV1258) ? 2 : 1);
}

EXPORT int32_t SetupDiDestroyDeviceInfoList(void *set)
{
    (void)set;
    return 1;
}

EXPORT int32_t SetupDiEnumDeviceInterfaces(void *set, void *devinfo, const GUID *g, int32_t i,
                                           SP_DEVICE_INTERFACE_DATA *d)
{
    (void)devinfo; (void)g;
    if (i >= (intptr_t)set)
        return 0;   /* ERROR_NO_MORE_ITEMS */
    d->InterfaceClassGuid = hid_guid;
    d->Flags = 1;   /* SPINT_ACTIVE */
    d->Reserved = (void *)(intptr_t)(i + 1);
    return 1;
}

EXPORT int32_t SetupDiGetDeviceInterfaceDetailW(void *set, SP_DEVICE_INTERFACE_DATA *d, void *detail,
                                                int32_t size, int32_t *required, void *devinfo)
{
    const char *p = devs[(intptr_t)d->Reserved - 1].path;
    int32_t len = (int32_t)strlen(p);
    (void)set; (void)devinfo;
    *required = 4 + 2 * (len + 1);
    if (size < *required)
        return 0;   /* ERROR_INSUFFICIENT_BUFFER */
    uint16_t *w = (uint16_t *)((char *)detail + 4);   /* after cbSize */
    for (int32_t i = 0; i <= len; i++)
        w[i] = (uint8_t)p[i];
    return 1;
}

/* ---- user32.dll: notifications are registered, but none is ever sent ---- */

EXPORT void *RegisterDeviceNotificationW(void *recipient, void *filter, int32_t flags)
{
    (void)recipient; (void)filter; (void)flags;
    return (void *)0x7004;
}

EXPORT int32_t UnregisterDeviceNotification(void *h)
{
    (void)h;
    return 1;
}

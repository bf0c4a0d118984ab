/*
 * hid1258.c - a STAND-IN for a 1258 on USB and for the parts of Windows' HID
 * stack that the 1258 Manager's HID layer calls (kernel32, hid, setupapi,
 * user32). It is NOT the real thing: there is no USB and no device here. It
 * only answers those Win32 calls as Windows would with a 1258 plugged in, so
 * that the project's own P/Invoke code runs unchanged on Mono off Windows.
 *
 * Build: gcc -shared -fPIC -O2 -o libkernel32.so hid1258.c -lpthread, and copy
 * the .so to libhid.so, libsetupapi.so and libuser32.so beside the exe. The
 * copies share no state, so all device state (handles, events, the 1258's
 * input report queue, the incoming stream) is kept by kernel32's functions, in
 * whichever copy serves them (Mono's stock /etc/mono/config sends kernel32.dll
 * to __Internal, so there it is the first copy loaded, usually libhid.so);
 * hid.dll's functions tell the device from the handle value
 * (handle = tag * 0x1000 + slot * 4; tag 1 = other device, 2 = 1258, 3 = event).
 *
 * Devices: another HID device (listed first) and the 1258 (VID 0x1E3B,
 * PID 0x04EA), 65-byte input and output reports (report ID 0 + 64 bytes).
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
 *   HID1258_UNPLUGGED  "1": the 1258 is not present (not listed, not opened,
 *                      reads and writes on open handles fail)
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
#define QMAX 1100                 /* input reports queued for the host */
#define NSLOT 256
#define DEV1258 1
#define TAG_EVENT 3
enum {   /* Win32 error codes, left in errno (Mono reads it for SetLastError imports) */
    E_FILE_NOT_FOUND = 2, E_PATH_NOT_FOUND = 3, E_TOO_MANY_OPEN = 4, E_ACCESS_DENIED = 5,
    E_INVALID_HANDLE = 6, E_INVALID_PARAMETER = 87, E_INSUFFICIENT_BUFFER = 122, E_NO_MORE_ITEMS = 259,
    E_ABORTED = 995, E_IO_PENDING = 997, E_NOT_CONNECTED = 1167, E_INVALID_USER_BUFFER = 1784
};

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

static const struct dev { const char *path; int16_t vid, pid, ver, page, usage, in, out; } devs[2] = {
    { "\\\\?\\hid#vid_046d&pid_c077#7&2a6c5f3&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}",
      0x046D, (int16_t)0xC077, 0x7200, 0x0001, 0x0002, 5, 0 },
    { "\\\\?\\hid#vid_1e3b&pid_04ea#7&1258&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}",
      0x1E3B, 0x04EA, 0x0100, (int16_t)0xFF00, 0x0001, REPORT, REPORT },
};

static const char *env(const char *name, const char *def)
{
    const char *v = getenv(name);
    return v && *v ? v : def;
}

static int present(int dev) { return dev != DEV1258 || strcmp(env("HID1258_UNPLUGGED", "0"), "1") != 0; }

/* A handle's tag (1 other device, 2 the 1258, 3 event) from its value, 0 if none of ours. */
static int tag_of(int32_t h)
{
    int tag = h >> 12, slot = (h & 0xFFF) >> 2;
    return h > 0 && (h & 3) == 0 && tag >= 1 && tag <= TAG_EVENT && slot >= 1 && slot < NSLOT ? tag : 0;
}

/* ---- kernel32: handles, events, and the 1258 itself ---- */

static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cond = PTHREAD_COND_INITIALIZER;
static struct slot { int tag; uint32_t access; int manual, signaled; } slots[NSLOT];
static uint8_t queue[QMAX][REPORT];
static int qhead, qcount;
static struct { int active, cmd; uint32_t len, got; uint8_t *buf; } stream;

static struct slot *lookup(int32_t h)   /* an open handle's slot, with mtx held */
{
    int t = tag_of(h);
    return t && slots[(h & 0xFFF) >> 2].tag == t ? &slots[(h & 0xFFF) >> 2] : NULL;
}

static int32_t new_handle(int tag, uint32_t access, int manual, int signaled)   /* with mtx held */
{
    for (int i = 1; i < NSLOT; i++)
        if (!slots[i].tag) {
            slots[i] = (struct slot){ tag, access, manual, signaled };
            return tag * 0x1000 + i * 4;
        }
    return 0;
}

static void reply(const uint8_t *data, size_t n)   /* queue an input report, zero-padded */
{
    if (qcount == QMAX)
        return;
    uint8_t *r = queue[(qhead + qcount++) % QMAX];
    memset(r, 0, REPORT);
    memcpy(r, data, n < REPORT ? n : REPORT);
    pthread_cond_broadcast(&cond);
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
        ok = b && n >= 2 && crc16(b, n - 2) == (b[n - 2] | b[n - 1] << 8) &&
             write_file(env("HID1258_SETUP", "1258-setup.bin"), b, n);
    else
        ok = b && n > 0 && write_file(env("HID1258_FIRMWARE", "1258-firmware.bin"), b, n);
    free(stream.buf);
    memset(&stream, 0, sizeof stream);
    reply2(ok ? 0x06 : 0x0F, NULL);
}

static void take(const uint8_t *p, uint32_t n)   /* stream data from an output report */
{
    if (n > stream.len - stream.got)
        n = stream.len - stream.got;
    if (stream.buf)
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
        /* too big for the 1258 (setup > 65535 bytes, firmware > 16 MiB): taken but refused */
        if (stream.len <= (p[2] == 4 ? 65535u : 16u << 20))
            stream.buf = malloc(stream.len ? stream.len : 1);
        take(p + 8, 56);
        break;
    }
}

static void unplugged(void)   /* the 1258 lost its state */
{
    free(stream.buf);
    memset(&stream, 0, sizeof stream);
    qcount = 0;
}

static int same_path(const uint16_t *w, const char *s)
{
    for (; *w && *s; w++, s++) {
        uint16_t a = *w >= 'A' && *w <= 'Z' ? *w + 32 : *w;
        char b = *s >= 'A' && *s <= 'Z' ? *s + 32 : *s;
        if (a != (uint8_t)b)
            return 0;
    }
    return !*w && !*s;
}


EXPORT int32_t CreateFileW(const uint16_t *name, uint32_t access, int32_t share, void *sa,
                           int32_t creation, int32_t flags, int32_t templ)
{
    int dev = -1;
    int32_t h = 0;
    (void)share; (void)sa; (void)creation; (void)flags; (void)templ;
    for (int i = 0; name && i < 2; i++)
        if (same_path(name, devs[i].path) && present(i))
            dev = i;
    if (dev >= 0) {
        pthread_mutex_lock(&mtx);
        h = new_handle(dev + 1, access, 0, 0);
        pthread_mutex_unlock(&mtx);
    }
    if (!h) {
        errno = !name ? E_PATH_NOT_FOUND : dev < 0 ? E_FILE_NOT_FOUND : E_TOO_MANY_OPEN;
        return -1;
    }
    return h;
}

EXPORT int32_t CreateEventW(void *sa, int32_t manual, int32_t initial, const uint16_t *name)
{
    (void)sa; (void)name;
    pthread_mutex_lock(&mtx);
    int32_t h = new_handle(TAG_EVENT, 0, manual != 0, initial != 0);
    pthread_mutex_unlock(&mtx);
    if (!h)
        errno = E_TOO_MANY_OPEN;
    return h;
}

EXPORT int32_t CloseHandle(int32_t h)
{
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h);
    if (s)
        s->tag = 0;
    pthread_cond_broadcast(&cond);
    pthread_mutex_unlock(&mtx);
    if (!s)
        errno = E_INVALID_HANDLE;
    return s != NULL;
}

EXPORT int32_t CancelIo(int32_t h)
{
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h);
    int ok = s && s->tag != TAG_EVENT;   /* a pending read never completes: nothing to undo */
    pthread_mutex_unlock(&mtx);
    if (!ok)
        errno = E_INVALID_HANDLE;
    return ok;
}

/* Overlapped: completes at once with the next queued report, else stays pending
 * (error 997) and never completes. Without OVERLAPPED it waits for a report. */
EXPORT int32_t ReadFile(int32_t h, void *buf, int32_t n, int32_t *nread, OVERLAPPED *ov)
{
    int err = 0;
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h), *ev = ov ? lookup(ov->hEvent) : NULL;
    int dev = s ? s->tag - 1 : -1;
    if (ev && ev->tag != TAG_EVENT)
        ev = NULL;
    if (ev)
        ev->signaled = 0;
    if (nread)
        *nread = 0;
    if (!s || s->tag == TAG_EVENT)
        err = E_INVALID_HANDLE;
    else if (!(s->access & 0x80000000u))   /* GENERIC_READ */
        err = E_ACCESS_DENIED;
    else if (!buf || n < devs[dev].in)
        err = E_INVALID_USER_BUFFER;
    else if (!present(dev)) {
        unplugged();
        err = E_NOT_CONNECTED;
    }
    while (!err && !ov && (dev != DEV1258 || !qcount)) {
        pthread_cond_wait(&cond, &mtx);
        if (lookup(h) != s)
            err = E_ABORTED;   /* closed meanwhile */
    }
    if (!err && dev == DEV1258 && qcount) {
        memcpy(buf, queue[qhead], REPORT);
        qhead = (qhead + 1) % QMAX;
        qcount--;
        if (nread)
            *nread = REPORT;
        if (ov)
            ov->Internal = 0, ov->InternalHigh = REPORT;
        if (ev)
            ev->signaled = 1;
        pthread_cond_broadcast(&cond);
    } else if (!err) {
        ov->Internal = 0x103;   /* STATUS_PENDING */
        err = E_IO_PENDING;
    }
    pthread_mutex_unlock(&mtx);
    if (err)
        errno = err;
    return !err;
}

EXPORT int32_t WriteFile(int32_t h, const uint8_t *buf, int32_t n, int32_t *written, int32_t ov)
{
    int err = 0;
    (void)ov;
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h);
    int dev = s ? s->tag - 1 : -1;
    if (written)
        *written = 0;
    if (!s || s->tag == TAG_EVENT)
        err = E_INVALID_HANDLE;
    else if (!(s->access & 0x40000000u))   /* GENERIC_WRITE */
        err = E_ACCESS_DENIED;
    else if (!buf || !devs[dev].out || n != devs[dev].out)
        err = E_INVALID_USER_BUFFER;
    else if (buf[0] != 0)   /* the 1258 has no report IDs */
        err = E_INVALID_PARAMETER;
    else if (!present(dev)) {
        unplugged();
        err = E_NOT_CONNECTED;
    } else {
        if (dev == DEV1258)
            output_report(buf + 1);
        if (written)
            *written = n;
    }
    pthread_mutex_unlock(&mtx);
    if (err)
        errno = err;
    return !err;
}

EXPORT int32_t WaitForSingleObject(int32_t h, int32_t ms)
{
    struct timespec end;
    int rc = 0, r;
    clock_gettime(CLOCK_REALTIME, &end);
    if (ms > 0) {
        end.tv_sec += ms / 1000;
        end.tv_nsec += (long)(ms % 1000) * 1000000;
        if (end.tv_nsec >= 1000000000)
            end.tv_sec++, end.tv_nsec -= 1000000000;
    }
    pthread_mutex_lock(&mtx);
    struct slot *s = lookup(h);
    while (s && s->tag == TAG_EVENT && !s->signaled && rc != ETIMEDOUT && ms != 0) {
        rc = ms < 0 ? pthread_cond_wait(&cond, &mtx) : pthread_cond_timedwait(&cond, &mtx, &end);
        s = lookup(h);
    }
    if (!s || s->tag != TAG_EVENT)
        r = -1;   /* WAIT_FAILED */
    else if (s->signaled) {
        r = 0;    /* WAIT_OBJECT_0 */
        if (!s->manual)
            s->signaled = 0;
    } else
        r = 0x102;   /* WAIT_TIMEOUT */
    pthread_mutex_unlock(&mtx);
    if (r == -1)
        errno = E_INVALID_HANDLE;
    return r;
}

/* ---- hid.dll: no state; the device comes from the handle's value ---- */

struct preparsed { char magic[8]; int dev; };

static int hid_dev(int32_t h)
{
    int t = tag_of(h);
    if (t == 1 || t == 2)
        return t - 1;
    errno = E_INVALID_HANDLE;
    return -1;
}

EXPORT void HidD_GetHidGuid(GUID *g)
{
    if (g)
        *g = hid_guid;
}

EXPORT int32_t HidD_GetAttributes(int32_t h, HIDD_ATTRIBUTES *a)
{
    int d = hid_dev(h);
    if (d < 0 || !a)
        return 0;
    a->Size = sizeof *a;
    a->VendorID = devs[d].vid;
    a->ProductID = devs[d].pid;
    a->VersionNumber = devs[d].ver;
    return 1;
}

EXPORT int32_t HidD_GetPreparsedData(int32_t h, void **pp)
{
    int d = hid_dev(h);
    struct preparsed *p = d >= 0 && pp ? malloc(sizeof *p) : NULL;
    if (!p)
        return 0;
    memcpy(p->magic, "HidP KDR", 8);
    p->dev = d;
    *pp = p;
    return 1;
}

static struct preparsed *preparsed(void *pp)
{
    struct preparsed *p = pp;
    return p && !memcmp(p->magic, "HidP KDR", 8) ? p : NULL;
}

EXPORT int32_t HidD_FreePreparsedData(void *pp)
{
    struct preparsed *p = preparsed(pp);
    if (p) {
        memset(p->magic, 0, 8);
        free(p);
    }
    return p != NULL;
}

EXPORT int32_t HidP_GetCaps(void *pp, HIDP_CAPS *c)
{
    struct preparsed *p = preparsed(pp);
    if (!p || !c)
        return (int32_t)0xC0110001;   /* HIDP_STATUS_INVALID_PREPARSED_DATA */
    const struct dev *d = &devs[p->dev];
    memset(c, 0, sizeof *c);
    c->UsagePage = d->page;
    c->Usage = d->usage;
    c->InputReportByteLength = d->in;
    c->OutputReportByteLength = d->out;
    c->NumberLinkCollectionNodes = 1;
    c->NumberInputValueCaps = c->NumberInputDataIndices = d->in > 0;
    c->NumberOutputValueCaps = c->NumberOutputDataIndices = d->out > 0;
    return 0x00110000;   /* HIDP_STATUS_SUCCESS */
}

EXPORT int32_t HidD_FlushQueue(int32_t h) { return hid_dev(h) >= 0; }

EXPORT int32_t HidD_GetNumInputBuffers(int32_t h, int32_t *n)
{
    if (hid_dev(h) < 0 || !n)
        return 0;
    *n = 32;
    return 1;
}

/* ---- setupapi.dll: a device info set is a snapshot of the listed interfaces ---- */

#define SET_MAGIC 0x53657431u
struct set { uint32_t magic; int n, dev[2]; };

static struct set *set_of(void *p)
{
    struct set *s = p;
    if (s && s != (void *)-1 && s->magic == SET_MAGIC)
        return s;
    errno = E_INVALID_HANDLE;
    return NULL;
}

EXPORT void *SetupDiGetClassDevsW(const GUID *g, const uint16_t *enumerator, int32_t parent, int32_t flags)
{
    struct set *s = calloc(1, sizeof *s);
    (void)enumerator; (void)parent;
    if (!s) {
        errno = 8;   /* ERROR_NOT_ENOUGH_MEMORY */
        return (void *)-1;
    }
    s->magic = SET_MAGIC;
    /* DIGCF_DEVICEINTERFACE 0x10, DIGCF_ALLCLASSES 0x4, DIGCF_PRESENT 0x2 */
    if ((flags & 0x10) && ((flags & 0x4) || (g && !memcmp(g, &hid_guid, sizeof hid_guid))))
        for (int i = 0; i < 2; i++)
            if (!(flags & 0x2) || present(i))
                s->dev[s->n++] = i;
    return s;
}

EXPORT int32_t SetupDiDestroyDeviceInfoList(void *set)
{
    struct set *s = set_of(set);
    if (s) {
        s->magic = 0;
        free(s);
    }
    return s != NULL;
}

EXPORT int32_t SetupDiEnumDeviceInterfaces(void *set, void *devinfo, const GUID *g, int32_t i,
                                           SP_DEVICE_INTERFACE_DATA *d)
{
    struct set *s = set_of(set);
    (void)devinfo;
    if (!s)
        return 0;
    if (!d || d->cbSize != sizeof *d) {
        errno = E_INVALID_USER_BUFFER;
        return 0;
    }
    if (!g || memcmp(g, &hid_guid, sizeof hid_guid) || i < 0 || i >= s->n) {
        errno = E_NO_MORE_ITEMS;
        return 0;
    }
    d->InterfaceClassGuid = hid_guid;
    d->Flags = present(s->dev[i]);   /* SPINT_ACTIVE */
    d->Reserved = (void *)(intptr_t)(s->dev[i] + 1);
    return 1;
}

EXPORT int32_t SetupDiGetDeviceInterfaceDetailW(void *set, SP_DEVICE_INTERFACE_DATA *d, void *detail,
                                                int32_t size, int32_t *required, void *devinfo)
{
    intptr_t dev = d ? (intptr_t)d->Reserved - 1 : -1;
    (void)devinfo;
    if (!set_of(set))
        return 0;
    if (dev < 0 || dev > 1) {
        errno = E_INVALID_PARAMETER;
        return 0;
    }
    const char *p = devs[dev].path;
    int32_t len = (int32_t)strlen(p), need = 4 + 2 * (len + 1);
    if (required)
        *required = need;
    if (!detail || size < need) {
        errno = !detail && size ? E_INVALID_USER_BUFFER : E_INSUFFICIENT_BUFFER;
        return 0;
    }
    /* cbSize: sizeof(SP_DEVICE_INTERFACE_DETAIL_DATA_W), 6 on 32-bit Windows, 8 on 64-bit */
    if (*(int32_t *)detail != (sizeof(void *) == 4 ? 6 : 8)) {
        errno = E_INVALID_USER_BUFFER;
        return 0;
    }
    uint16_t *w = (uint16_t *)((char *)detail + 4);
    for (int32_t i = 0; i <= len; i++)
        w[i] = (uint8_t)p[i];
    return 1;
}

/* ---- user32.dll: notifications are registered, but none is ever sent ---- */

EXPORT void *RegisterDeviceNotificationW(void *recipient, void *filter, int32_t flags)
{
    static int32_t count;
    (void)recipient; (void)flags;
    if (!filter) {
        errno = E_INVALID_PARAMETER;
        return NULL;
    }
    return (void *)(intptr_t)(0x7000 + 4 * __sync_add_and_fetch(&count, 1));
}

EXPORT int32_t UnregisterDeviceNotification(void *h)
{
    if (!h)
        errno = E_INVALID_HANDLE;
    return h != NULL;
}

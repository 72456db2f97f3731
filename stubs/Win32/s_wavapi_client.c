/*
 * Stand-in for the native audio DLL s_wavapi_client.dll (and its 64-bit twin), which plays and records WAV
 * files through the sound card for 008's WaveAPI: only the functions WaveAPI imports. There is no sound
 * device: playing reads the file's samples through at their real rate; recording writes silence at its
 * rate, into a new file (8 kHz, 8-bit mono PCM) or after the samples a WAV file already holds, until it is
 * ended or its time limit is reached. One file plays or records at a time; positions and lengths are in
 * bytes of samples, positions counted from where playing or recording began.
 */
#include <pthread.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

/* WaveAPI.WASTAT */
enum
{
    OK = 0, Busy = 1, CantCreateThread = 5, MMIOInvalidHeader = 11, MMIOOpenFailed = 12, MMIOPositionFailed = 13,
    MMIOReadFailed = 14, NotBusy = 17, TimeLimitReached = 18, CantCreateFile = 20, CantWriteFile = 21
};

/* WaveAPI.WAPOS */
enum { Begin, Current, End };

/* What a WAV file's header tells: its samples' format and where they are. */
struct wav
{
    unsigned int rate;    /* bytes a second */
    unsigned int block;   /* bytes a sample frame */
    unsigned char silence;
    long data;            /* offset of the samples */
    unsigned int length;  /* bytes of samples */
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t ended = PTHREAD_COND_INITIALIZER;
static FILE *file;
static struct wav format;
static int busy, recording, paused, stopping;
static unsigned int first;            /* where playing began */
static unsigned int pos;              /* bytes played or recorded since */
static unsigned long long limit;      /* bytes a recording may add */
static int latest = OK;

static unsigned int le32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24; }

static void put32(unsigned char *p, unsigned int n) { p[0] = n; p[1] = n >> 8; p[2] = n >> 16; p[3] = n >> 24; }

/* Reads a WAV file's header and leaves the file at its samples. */
static int read_header(FILE *f, struct wav *w)
{
    unsigned char h[12], c[8], fmt[16];
    int have_fmt = 0;
    if (fread(h, 1, 12, f) != 12 || memcmp(h, "RIFF", 4) || memcmp(h + 8, "WAVE", 4))
        return MMIOInvalidHeader;
    while (fread(c, 1, 8, f) == 8)
    {
        unsigned int size = le32(c + 4);
        if (!memcmp(c, "data", 4))
        {
            w->data = ftell(f);
            w->length = size;
            return have_fmt && w->rate && w->block ? OK : MMIOInvalidHeader;
        }
        if (!memcmp(c, "fmt ", 4))
        {
            if (size < 16 || fread(fmt, 1, 16, f) != 16)
                return MMIOInvalidHeader;
            w->rate = le32(fmt + 8);
            w->block = fmt[12] | fmt[13] << 8;
            /* silence: 8-bit PCM is unsigned, mu-law and A-law have their own zero, the rest is signed */
            w->silence = fmt[0] == 1 && fmt[14] == 8 ? 0x80 : fmt[0] == 7 ? 0xFF : fmt[0] == 6 ? 0xD5 : 0;
            have_fmt = 1;
            size -= 16;
        }
        if (fseek(f, size + (size & 1), SEEK_CUR))
            return MMIOInvalidHeader;
    }
    return MMIOInvalidHeader;
}

/* Writes the sizes of the recorded file into its header. */
static void write_sizes(void)
{
    unsigned char n[4];
    long size;
    fseek(file, 0, SEEK_END);
    size = ftell(file);
    put32(n, (unsigned int)(size - 8));
    fseek(file, 4, SEEK_SET);
    fwrite(n, 1, 4, file);
    put32(n, format.length + pos);
    fseek(file, format.data - 4, SEEK_SET);
    fwrite(n, 1, 4, file);
}

static long long now_us(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000000LL + t.tv_nsec / 1000;
}

/* Plays or records at the samples' rate, a tick at a time, until the end, a stop or an error. */
static void *run(void *arg)
{
    unsigned char buf[4096];
    struct timespec tick = { 0, 10000000 };
    unsigned long long due = 0;       /* bytes a second times microseconds not yet played or recorded */
    long long last = now_us();
    (void)arg;
    pthread_mutex_lock(&lock);
    while (!stopping)
    {
        unsigned long long n, left;
        long long t;
        pthread_mutex_unlock(&lock);
        nanosleep(&tick, NULL);
        t = now_us();
        pthread_mutex_lock(&lock);
        if (!paused)
            due += (unsigned long long)format.rate * (t - last);
        last = t;
        left = recording ? limit - pos : (unsigned long long)format.length - first - pos;
        n = due / 1000000 / format.block * format.block;
        n = n < left ? n : left;
        n = n < sizeof buf ? n : sizeof buf / format.block * format.block;
        due -= n * 1000000;
        if (recording)
            memset(buf, format.silence, n);
        if (n && (recording ? fwrite(buf, 1, n, file) : fread(buf, 1, n, file)) != n)
        {
            latest = recording ? CantWriteFile : MMIOReadFailed;
            break;
        }
        pos += n;
        if (n == left)
        {
            if (recording)
                latest = TimeLimitReached;
            break;
        }
    }
    if (recording)
        write_sizes();
    fclose(file);
    busy = 0;
    pthread_cond_broadcast(&ended);
    pthread_mutex_unlock(&lock);
    return NULL;
}

/* Ends a call: notes a failure as the latest error. */
static int done(int status)
{
    if (status != OK)
        latest = status;
    pthread_mutex_unlock(&lock);
    return status;
}

/* Starts playing or recording the open file; called with the lock held. */
static int start(FILE *f, int record)
{
    pthread_t thread;
    file = f;
    recording = record;
    busy = 1;
    paused = stopping = 0;
    pos = 0;
    if (pthread_create(&thread, NULL, run, NULL))
    {
        fclose(f);
        busy = 0;
        return done(CantCreateThread);
    }
    pthread_detach(thread);
    return done(OK);
}

int WavePlayFilePosition(const char *name, unsigned int position, unsigned int *length)
{
    FILE *f;
    int status;
    pthread_mutex_lock(&lock);
    if (busy)
        return done(Busy);
    if (!(f = fopen(name, "rb")))
        return done(MMIOOpenFailed);
    if ((status = read_header(f, &format)) != OK || (status = position > format.length ? MMIOPositionFailed : OK) != OK)
    {
        fclose(f);
        return done(status);
    }
    *length = format.length;
    first = position - position % format.block;
    fseek(f, format.data + first, SEEK_SET);
    return start(f, 0);
}

int WavePlayFileBegin(const char *name, unsigned int *length)
{
    return WavePlayFilePosition(name, 0, length);
}

int WaveRecordFileBegin(const char *name, int truncate, unsigned int seconds)
{
    static const unsigned char header[44] = { 'R', 'I', 'F', 'F', 36, 0, 0, 0, 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ', 16, 0, 0, 0,
        1, 0, 1, 0, 0x40, 0x1F, 0, 0, 0x40, 0x1F, 0, 0, 1, 0, 8, 0, 'd', 'a', 't', 'a', 0, 0, 0, 0 };
    FILE *f = NULL;
    pthread_mutex_lock(&lock);
    if (busy)
        return done(Busy);
    if (!truncate && (f = fopen(name, "r+b")))
    {
        /* the samples the file holds stay: recording goes on after them, so they must end the file */
        long size;
        if (read_header(f, &format) != OK || fseek(f, 0, SEEK_END) || (size = ftell(f)) != format.data + (long)format.length)
        {
            fclose(f);
            return done(MMIOInvalidHeader);
        }
    }
    else
    {
        if (!(f = fopen(name, "w+b")))
            return done(CantCreateFile);
        if (fwrite(header, 1, sizeof header, f) != sizeof header)
        {
            fclose(f);
            return done(CantWriteFile);
        }
        format.rate = 8000;
        format.block = 1;
        format.silence = 0x80;
        format.data = sizeof header;
        format.length = 0;
    }
    limit = (unsigned long long)seconds * format.rate / format.block * format.block;
    return start(f, 1);
}

int WaveFileEnd(void)
{
    pthread_mutex_lock(&lock);
    if (!busy)
        return done(NotBusy);
    stopping = 1;
    return done(OK);
}

int WaveFileWaitForEnd(void)
{
    pthread_mutex_lock(&lock);
    while (busy)
        pthread_cond_wait(&ended, &lock);
    return done(OK);
}

static int pause_(int pause)
{
    pthread_mutex_lock(&lock);
    if (!busy)
        return done(NotBusy);
    paused = pause;
    return done(OK);
}

int WaveFilePause(void) { return pause_(1); }

int WaveFileResume(void) { return pause_(0); }

int WaveFileGetCurrentPos(int *position)
{
    pthread_mutex_lock(&lock);
    *position = (int)pos;
    return done(OK);
}

int WaveFilePosition(unsigned int offset, int from, int *position)
{
    long long to;
    pthread_mutex_lock(&lock);
    if (!busy || recording)
        return done(NotBusy);
    to = from == Begin ? (long long)offset : from == Current ? (long long)pos + (int)offset : (long long)format.length - first - offset;
    if (to < 0 || to > (long long)format.length - first)
        return done(MMIOPositionFailed);
    pos = (unsigned int)(to - to % format.block);
    fseek(file, format.data + first + pos, SEEK_SET);
    *position = (int)pos;
    return done(OK);
}

int WaveFileGetLatestError(unsigned int *info)
{
    pthread_mutex_lock(&lock);
    *info = 0;
    pthread_mutex_unlock(&lock);
    return latest;
}

int WaveFileLength(const char *name, unsigned int *length)
{
    struct wav w;
    int status;
    FILE *f = fopen(name, "rb");
    if (!f)
        return MMIOOpenFailed;
    status = read_header(f, &w);
    fclose(f);
    if (status == OK)
        *length = w.length;
    return status;
}

/* Whether a file plays (0), records (1) or is paused (-1). */
static int busy_(int what)
{
    int b;
    pthread_mutex_lock(&lock);
    b = busy && (what < 0 ? paused : recording == what);
    pthread_mutex_unlock(&lock);
    return b;
}

int WavePlayerBusy(void) { return busy_(0); }

int WaveRecorderBusy(void) { return busy_(1); }

int WaveFilePaused(void) { return busy_(-1); }

int WavePlayerInstalled(void) { return 1; }

int WaveRecorderInstalled(void) { return 1; }

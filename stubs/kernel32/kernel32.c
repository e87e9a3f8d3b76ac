/* Stand-in for kernel32.dll's calls (and coredll.dll's SetSystemTime), mapped here by Mono's
 * dllmap (App.config, built as CETimeSync.exe.config).
 * SetSystemTime, the device clock: the machine's clock is never changed; the UTC time asked for
 * is written to the file named by CLOCK_STUB_FILE (default system-clock.txt in the current
 * folder), one line, replacing what was there.
 * CreateFile, SetFileTime and CloseHandle, LocalItem's file times: the handle is the file
 * descriptor of the file opened for writing; SetFileTime sets the access and modification times
 * and fails for a creation time, which Linux keeps none of. */
#include <errno.h>
#include <fcntl.h>
#include <iconv.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct {
    unsigned short year, month, dayOfWeek, day, hour, minute, second, milliseconds;
} SYSTEMTIME;

/* 100-nanosecond intervals since 1601-01-01 UTC, low part first. */
typedef struct {
    uint32_t low, high;
} FILETIME;

int SetSystemTime(const SYSTEMTIME *t)
{
    const char *path = getenv("CLOCK_STUB_FILE");
    FILE *f = fopen(path && *path ? path : "system-clock.txt", "w");
    if (!f)
        return 0;
    fprintf(f, "%04u-%02u-%02uT%02u:%02u:%02u.%03uZ\n", t->year, t->month, t->day,
            t->hour, t->minute, t->second, t->milliseconds);
    fclose(f);
    return 1;
}

/* The UTF-16 name is turned into UTF-8; the other arguments are not read. Gives
 * INVALID_HANDLE_VALUE (-1) when the file can't be opened. */
intptr_t CreateFile(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                    uint32_t disposition, uint32_t flags, void *templateFile)
{
    size_t n = 0;
    while (name[n])
        n++;
    char *in = (char *)name, path[PATH_MAX], *out = path;
    size_t inLeft = n * 2, outLeft = sizeof path - 1;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    size_t done = iconv(cd, &in, &inLeft, &out, &outLeft);
    iconv_close(cd);
    if (done == (size_t)-1)
        return -1;
    *out = 0;
    return open(path, O_WRONLY | O_CLOEXEC);
}

/* A null time is left as it is. */
static struct timespec FileTimeToTimespec(const FILETIME *t)
{
    struct timespec result = { 0, UTIME_OMIT };
    if (t) {
        /* 11644473600 s lie between 1601-01-01 and 1970-01-01. */
        int64_t ticks = (int64_t)((uint64_t)t->high << 32 | t->low) - 116444736000000000LL;
        int64_t seconds = ticks / 10000000, rest = ticks % 10000000;
        if (rest < 0) {
            seconds--;
            rest += 10000000;
        }
        result.tv_sec = seconds;
        result.tv_nsec = rest * 100;
    }
    return result;
}

int SetFileTime(intptr_t file, const FILETIME *creation, const FILETIME *lastAccess,
                const FILETIME *lastWrite)
{
    if (creation) {
        errno = ENOTSUP;
        return 0;
    }
    struct timespec times[2] = { FileTimeToTimespec(lastAccess), FileTimeToTimespec(lastWrite) };
    return futimens(file, times) == 0;
}

int CloseHandle(intptr_t handle)
{
    return close(handle) == 0;
}

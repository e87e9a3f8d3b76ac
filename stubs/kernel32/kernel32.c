/* Stand-in for the device clock: SetSystemTime as kernel32.dll/coredll.dll export it, mapped
 * here by Mono's dllmap (App.config, built as CETimeSync.exe.config). The machine's clock is never changed: the UTC
 * time asked for is written to the file named by CLOCK_STUB_FILE (default system-clock.txt in
 * the current folder), one line, replacing what was there. */
#include <stdio.h>
#include <stdlib.h>

typedef struct {
    unsigned short year, month, dayOfWeek, day, hour, minute, second, milliseconds;
} SYSTEMTIME;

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
